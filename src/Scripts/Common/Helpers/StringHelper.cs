using System.Collections.Generic;
using System.Text;

namespace Assets.Nimbatus.Scripts.Common.Helpers
{
    public static class StringHelper
    {
        /// <summary>
        /// Joins syllables, two letters each, cut from random names of the list, and capitalises
        /// the result.
        /// </summary>
        public static string GenerateRandomName(List<string> names, int syllables, System.Random random)
        {
            var result = new StringBuilder();
            for (var i = 0; i < syllables; i++)
            {
                var name = names.RandomItem(random).ToLowerInvariant();
                var start = random.Next(System.Math.Max(1, name.Length - 1));
                result.Append(name.Substring(start, System.Math.Min(2, name.Length - start)));
            }
            return result.Length == 0 ? string.Empty : char.ToUpperInvariant(result[0]) + result.ToString(1, result.Length - 1);
        }
    }
}
