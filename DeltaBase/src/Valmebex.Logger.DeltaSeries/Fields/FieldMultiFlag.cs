/*
 * A row of single-character flags held as child fields, created with a fixed count. The row counts
 * as changed when any flag has changed, is written as the flags' texts joined in order, and is
 * parsed only from text with exactly one character per flag.
 */
using System.Linq;
using Valmebex.Logger.DeltaSeries.CommonLib_Files.GenericFields;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// A fixed number of flags (alarm masks, weekdays...), sent as one character per flag ("0101100").
    /// </summary>
    public class FieldMultiFlag : FieldMultiField
    {
        public FieldMultiFlag(int count)
        {
            for (int i = 0; i < count; i++)
            {
                m_Fields.Add(new FieldFlag());
            }
        }

        protected override bool OnHasChanges()
        {
            return m_Fields.Any(p => p.IsChanged);
        }

        protected override string OnToString()
        {
            return string.Concat(m_Fields.Select(p => p.ToString()));
        }

        protected override bool OnParse(string strField)
        {
            // A length mismatch, such as six characters for a seven-flag field, rejects the text
            // before any flag is touched.
            if (strField.Length != m_Fields.Count)
            {
                return false;
            }
            for (int i = 0; i < m_Fields.Count; i++)
            {
                if (!m_Fields[i].Parse(strField[i].ToString()))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
