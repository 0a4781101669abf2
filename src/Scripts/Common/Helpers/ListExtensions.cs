using System.Collections.Generic;

namespace Assets.Nimbatus.Scripts.Common.Helpers
{
    public static class ListExtensions
    {
        /// <summary>
        /// A random item, drawn from the given generator or else from UnityEngine.Random; default
        /// for an empty list.
        /// </summary>
        public static T RandomItem<T>(this IList<T> list, System.Random random = null)
        {
            if (list == null || list.Count == 0)
            {
                return default(T);
            }
            var index = random != null ? random.Next(list.Count) : UnityEngine.Random.Range(0, list.Count);
            return list[index];
        }

        public static TResult RandomItem<T, TResult>(this IList<T> list, System.Random random = null) where TResult : T
        {
            return (TResult)(object)list.RandomItem(random);
        }

        /// <summary>
        /// The same item for the same seed.
        /// </summary>
        public static T RandomItemSeed<T>(this IList<T> list, int seed)
        {
            return list.RandomItem(new System.Random(seed));
        }
    }
}
