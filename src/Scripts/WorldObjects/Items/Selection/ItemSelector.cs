namespace Assets.Nimbatus.Scripts.WorldObjects.Items.Selection
{
    /// <summary>
    /// The item selected in the drone workshop; the key and stats panels show it.
    /// </summary>
    public static class ItemSelector
    {
        public static NimbatusItem SelectedItem { get; set; }
    }
}
