/*
 * Maps a boolean to the single letters the logger uses, "E" for true and "N" for false, both when
 * parsing and when producing output.
 */
namespace Valmebex.Logger.DeltaSeries.Fields
{
    public class FieldEcoFlag : Field<bool>
    {
        protected override bool OnParse(string strField)
        {
            switch (strField)
            {
                case "N":
                    {
                        Value = false;
                        return true;
                    }
                case "E":
                    {
                        Value = true;
                        return true;
                    }
                default:
                    {
                        // Any other text, including lowercase or padded letters, fails to parse
                        // and leaves Value unchanged.
                        return false;
                    }
            }
        }

        protected override string OnToString()
        {
            if (Value)
            {
                return "E";
            }
            return "N";
        }
    }
}
