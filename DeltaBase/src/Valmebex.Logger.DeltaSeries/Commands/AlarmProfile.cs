/*
 * Models a channel profile command that holds 24 fixed-width nullable Float21 values. The
 * constructor builds the fields once and registers each in both the base Fields list and a private
 * list. Parsing checks the prefix, cuts the body into equal-width slices sized by the data type
 * and hands each slice to its field in order. A change to any field's value is raised again as
 * ProfileValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class AlarmProfile : ChannelIndexCommand
    {
        #region members
        public event EventHandler<ProfileValueChangedEventArgs> ProfileValueChanged;

        public FieldNullableFloat21[] ProfileValues
        {
            get { return m_ProfileValues.ToArray(); }
        }

        public int Number { get; private set; }

        private List<FieldNullableFloat21> m_ProfileValues = new List<FieldNullableFloat21>();
        private Float21DataType m_DataType;
        #endregion

        /// <summary>
        /// The command name is the type code followed by the number, for example
        /// HighEnvelopeProfile with 2 gives AEH2; an unmapped type gives only the number.
        /// </summary>
        public AlarmProfile(ProfileType profileType, int number, ChannelIndex channelIndex, Float21DataType dataType)
            :base(ProfileTypeToString(profileType) + number, channelIndex)
        {
            this.Number = number;
            this.m_DataType = dataType;

            // Exactly 24 fields are created, and OnParse rejects a body whose computed field count
            // differs from Fields.Count.
            for (int i = 0; i < 24; i++)
            {
                var field = new FieldNullableFloat21(dataType);
                field.Priority = FieldPriority.AlwaysNeverQuery;
                field.ValueChanged += new Field<Float21?>.ValueChangedDelegate(AlarmProfile_ValueChanged);
                this.Fields.Add(field);
                m_ProfileValues.Add(field);
            }

            this.IsVolatile = false;
            this.NotifyPropertyChanged("ProfileValues");
        }

        private static string ProfileTypeToString(ProfileType type)
        {
            switch (type)
            {
                case ProfileType.AlarmProfile:
                    return "AP";
                case ProfileType.HighEnvelopeProfile:
                    return "AEH";
                case ProfileType.LowEnvelopeProfile:
                    return "AEL";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// The position reported is the sender's index in the base Fields list, found with IndexOf.
        /// </summary>
        void AlarmProfile_ValueChanged(object sender, ValueChangedEventsArgs<Float21?> e)
        {
            if (this.ProfileValueChanged != null)
            {
                this.ProfileValueChanged(this,
                    new ProfileValueChangedEventArgs(this.Fields.IndexOf(sender as FieldNullableFloat21), Convert.ToDouble(e.NewValue)));
            }
        }

        /// <summary>
        /// Hex mode gives 6 characters per value and ASCII mode 3; any other data type yields 0.
        /// </summary>
        public int GetCharsPerField(Float21DataType dataType)
        {
            //2 bits represent decimal range, to chars per field is 6 in Hex mode.
            int chars = 0;
            switch (dataType)
            {
                case Float21DataType.HexCharacters:
                    chars = 6;
                    break;

                case Float21DataType.ASCIICharacter:
                    chars = 3;
                    break;
            }

            return chars;
        }

        private string[] SplitToFields(string input)
        {
            int kCharsPerField = GetCharsPerField(this.m_DataType);
            List<string> values = new List<string>();
            // The loop runs only while a whole slice fits, so a shorter tail is dropped: with 3
            // chars per field, a 7-character input gives two slices and ignores the last
            // character.
            for (int i = 0; (i + kCharsPerField - 1) < input.Length; i += kCharsPerField)
            {
                values.Add(input.Substring(i, kCharsPerField));
            }
            return values.ToArray();
        }

        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            bool result = true;
            error = new ValidCommandReport();

            if (this.StartsWith(strCommand))
            {
                var body = RemovePrefix(strCommand);

                // Integer division means a 144-character hex body gives 24 fields, and a
                // 145-character one also gives 24, with SplitToFields leaving out the extra
                // character.
                var requiredFieldCount = body.Length / GetCharsPerField(m_DataType);
                if (requiredFieldCount != this.Fields.Count)
                {
                    error = new ParameterCountErrorReport(strCommand, this, requiredFieldCount, this.Fields.Count);
                    return false;
                }

                string[] Values = this.SplitToFields(body);

                // Fields are parsed in order and stop at the first failure, whose index goes into
                // the error report; fields before it keep their new values.
                for (int i = 0; i < this.Fields.Count; i++)
                {
                    if (!this.Fields[i].Parse(Values[i]))
                    {
                        error = new InvalidParameterErrorReport(strCommand, this, i);
                        result = false;
                        break;
                    }
                }
            }
            else
            {
                error = new WrongPrefixErrorReport(strCommand, this);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Every comma is removed from the base text, so the values come out unseparated, in the
        /// form OnParse splits by fixed width.
        /// </summary>
        public override string ToString()
        {
            return base.ToString().Replace(",", "");
        }

        public override string ToString(CommandFormat format)
        {
            return base.ToString(format).Replace(",", "");
        }
    }
}
