using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects.Items;

namespace Assets.Nimbatus.GUI.Common.Scripts
{
    /// <summary>
    /// NGUI colour codes: the text after one takes its colour.
    /// </summary>
    public static class LabelHelper
    {
        public const string Orange = "[FF9900]";
        public const string White = "[FFFFFF]";
        public const string Grey = "[A0A0A0]";
        public const string Green = "[33CC33]";
        public const string Red = "[FF3333]";
        public const string Blue = "[3399FF]";
        public const string NewLine = "\n";

        public static string GetColorEncoding(DifficultyLevel level)
        {
            switch (level)
            {
                case DifficultyLevel.Low:
                    return Green;
                case DifficultyLevel.Medium:
                    return Orange;
                default:
                    return Red;
            }
        }

        public static string GetColorEncoding(ERarity rarity)
        {
            switch (rarity)
            {
                case ERarity.Rare:
                    return Green;
                case ERarity.Epic:
                    return Blue;
                case ERarity.Legendary:
                    return Orange;
                default:
                    return White;
            }
        }
    }
}
