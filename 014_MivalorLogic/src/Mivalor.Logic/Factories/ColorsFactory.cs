/*
 * Maps a channel colour name to a matching "Deep" shade name and to a text colour, "Dark" or
 * "White", which are used when posts are styled. ColorList holds the seven names the two lookups
 * handle. Both lookups compare case-sensitively. Any other input, including null, falls back to
 * the Mivalor values: "DeepMivalor" and "Dark".
 */
using System.Collections.Generic;

namespace Mivalor.Logic.Factories
{
    public static class ColorsFactory
    {
        /// <summary>
        /// A public, mutable static list shared by every caller. A name added here gets no entry in
        /// the two switches below, so it resolves to the default values.
        /// </summary>
        public static IList<string> ColorList = new List<string> {"Mivalor","Blue", "Green", "Orange", "Pink", "Red", "Purple"};

        public static string GetDarkColor(string color)
        {
            switch (color)
            {
                case "Mivalor":
                {
                    return "DeepMivalor";
                } 
                case "Blue":
                {
                    return "DeepBlue";
                }
                case "Green":
                {
                    return "DeepGreen";
                }
                case "Orange":
                {
                    return "DeepOrange";
                }
                case "Pink":
                {
                    return "DeepPink";
                }
                case "Red":
                {
                    return "DeepRed";
                }
                case "Purple":
                {
                    return "DeepPurple";
                }
                // Unknown names such as "Yellow", wrong-cased ones such as "blue", and null all
                // get the same shade as "Mivalor".
                default:
                {
                    return "DeepMivalor";
                }
            }
        }

        /// <summary>
        /// Blue, Pink, Red and Purple return "White". Mivalor, Green, Orange and every unmatched
        /// value return "Dark". For example, "Red" gives "White" and "red" gives "Dark".
        /// </summary>
        public static string GetTextColor(string color)
        {
            switch (color)
            {
                case "Mivalor":
                    {
                        return "Dark";
                    }
                case "Blue":
                    {
                        return "White";
                    }
                case "Green":
                    {
                        return "Dark";
                    }
                case "Orange":
                    {
                        return "Dark";
                    }
                case "Pink":
                    {
                        return "White";
                    }
                case "Red":
                    {
                        return "White";
                    }
                case "Purple":
                    {
                        return "White";
                    }
                
                default:
                    {
                        return "Dark";
                    }
            }
        }
    }
}
