// The shop location, as the Unity editor would hold it: the items on offer, the selected one and
// its purchase.
using Assets.Nimbatus.GUI.PlanetLocation.Scripts;
using Assets.Nimbatus.GUI.ShopLocation.Scripts;
using Assets.Nimbatus.Scripts.Technology;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using UnityEngine;
using static Scene;

public static class ShopLocationScene
{
    public static void Build()
    {
        var root = NewRoot();
        // The shop needs the shared managers plus the technology manager, as the research center
        // does.
        PlanetLocationScene.Managers();
        Add<TechnologyManager>("Technology");
        var navigator = Add<ShopLocationNavigator>("ShopNavigator");
        // The shop's only page, so the navigator gets no drone selection list.
        var main = Page(navigator.gameObject, "MainPage");
        navigator.MainPageObjects = new[] { main };
        // The grid, the scroll view and the display component share one object, and item slots are
        // copied from the ShopItemSlot resource.
        var items = Add<DisplayItems>("ShopItems", main.gameObject);
        items.ItemGrid = items.gameObject.AddComponent<UIGrid>();
        items.ItemPanel = items.gameObject.AddComponent<UIScrollView>();
        items.ItemSlotPrefab = Resources.Load<ItemSlot>("GUI/ShopItemSlot");
        items.ShopLabel = Add<UILabel>("ShopLabel", main.gameObject);
        // The selected-item panel holds the title label, and the buy label and the Buy button are
        // its children.
        var selected = Add<ShowSelectedItem>("SelectedItem", main.gameObject);
        selected.gameObject.AddComponent<TweenPosition>();
        selected.TitleLabel = selected.gameObject.AddComponent<UILabel>();
        selected.BuyLabel = Add<UILabel>("BuyLabel", selected.gameObject);
        Button<BuyItem>(selected, "BuyButton", "Buy");
        // The exit button sits on the main page beside the item list.
        Button<ExitToMissionControl>(main, "ExitButton", "Back to Mission Control");
        root.SetActive(true);
    }
}
