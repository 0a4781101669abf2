namespace Assets.Nimbatus.Scripts.Common.Cursor
{
    /// <summary>
    /// The mouse cursor of the game.
    /// </summary>
    public static class NimbatusCursor
    {
        /// <summary>
        /// Back to the system's cursor.
        /// </summary>
        public static void Clear()
        {
            UnityEngine.Cursor.SetCursor(null, UnityEngine.Vector2.zero, UnityEngine.CursorMode.Auto);
        }
    }
}
