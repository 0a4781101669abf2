// The drone workshop, as the Unity editor would hold it: the drone being built, the part list
// with its filter, the drop surface, key binding, the brain choice, the name and the buttons.
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.GUI.DroneWorkshop;
using Assets.Nimbatus.GUI.DroneWorkshop.Scripts;
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Technology;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using UnityEngine;
using static Scene;

/// <summary>
/// Builds the drone workshop in code; Build uses the two private helpers below for the key
/// selector's clickable controls, and both helpers put their objects on the Interface layer.
/// </summary>
public static class DroneWorkshopScene
{
    /// <summary>The interface's layer, as NGUI's, which the game's world does not touch.</summary>
    public const int Interface = 5;

    public static void Build()
    {
        var root = NewRoot();
        // The running mode here is DroneCustomization, where the flying scenes in MainScene pass
        // Normal or MeteorSimulation.
        Add<SetRunningMode>("Mode").RunningMode = ERunningMode.DroneCustomization;
        Add<ItemManager>("Items");
        Add<TechnologyManager>("Technology");
        // The main camera gets no target to follow, since no player body is built in this scene;
        // its zoom range and image effects come from MainScene.Camera.
        MainScene.Camera(null);
        var drone = Add<DronePartManager>("Drone");
        // The root part is a copy of the Resources prefab under the drone's manager, renamed
        // because Instantiate would name it "RootDronePart(Clone)"; if the prefab is missing,
        // Resources.Load returns null and Instantiate throws.
        Object.Instantiate(Resources.Load<RootDronePart>("Items/RootDronePart"), drone.transform).name = "RootDronePart";
        // A click on the surface's centre drops a part above the drone's top.
        Add<NimbatusItemDropSurface>("DropSurface").transform.position = new Vector3(0f, 2f, 0f);

        // The part list slides in and out by a click on its panel.
        var panel = Add<TweenPosition>("PartListPanel");
        // Only the start position is set, at x = -400, with a slide of 0.3 seconds; the tween's
        // end position keeps its default.
        panel.from = new Vector3(-400f, 0f, 0f);
        panel.duration = 0.3f;
        panel.gameObject.AddComponent<ShowItemList>();
        var filter = Add<UIPopupList>("Filter", panel.gameObject);
        filter.gameObject.AddComponent<FilterDropDown>();
        var parts = Add<LoadDroneParts>("PartList", panel.gameObject);
        parts.Grid = parts.gameObject.AddComponent<UIGrid>();
        parts.Panel = parts.gameObject.AddComponent<UIScrollView>();
        parts.ItemPrefab = Resources.Load<GameObject>("GUI/ItemSlot");
        // GetComponent finds the FilterDropDown added to the popup just above; without that
        // earlier AddComponent this field would be null.
        parts.Filter = filter.GetComponent<FilterDropDown>();

        // The label goes on whatever child named Stats Find returns directly under the root; if
        // there is none, Find returns null and the chained call throws.
        Add<DisplayItemStats>("Stats").Label = root.transform.Find("Stats").gameObject.AddComponent<UILabel>();
        var keys = Add<TweenPosition>("KeySelector");
        var show = keys.gameObject.AddComponent<ShowKeySelector>();
        show.SingleKeyTween = Add<TweenPosition>("SingleKey", keys.gameObject);
        show.DualKeyTween = Add<TweenPosition>("DualKey", keys.gameObject);
        // The main key selector sits directly under the key selector object, and the secondary one
        // sits under the dual-key tween.
        KeySelector(keys.gameObject, "MainKey", true);
        KeySelector(show.DualKeyTween.gameObject, "SecondaryKey", false);
        // Each switch button sits in one layout: the one under the single-key tween carries Show =
        // true, and the one under the dual-key tween carries Show = false.
        DualKey(show.SingleKeyTween.gameObject, "DualKeyButton", "Two Keys", true);
        DualKey(show.DualKeyTween.gameObject, "SingleKeyButton", "One Key", false);

        var brains = Add<UIGrid>("BrainList");
        var loadBrains = brains.gameObject.AddComponent<LoadDroneBrains>();
        brains.gameObject.AddComponent<UICenterOnChild>();
        brains.gameObject.AddComponent<SelectDroneBrain>();
        loadBrains.Grid = brains;
        loadBrains.Panel = brains.gameObject.AddComponent<UIScrollView>();
        // The brain list reuses the part list's slot prefab, so both lists need the GUI/ItemSlot
        // resource.
        loadBrains.ItemPrefab = parts.ItemPrefab;

        var name = Add<UILabel>("DroneName");
        // SimpleInputLabel is bound to the name label, and InputDroneName is bound to that input,
        // all on one object.
        var input = name.gameObject.AddComponent<SimpleInputLabel>();
        input.Label = name;
        name.gameObject.AddComponent<InputDroneName>().Input = input;
        Add<UILabel>("PartCount").gameObject.AddComponent<ShowNumberOfDroneParts>();
        Add<UILabel>("WeaponCount").gameObject.AddComponent<ShowNumberOfWeapons>();
        // The popup's tween starts disabled, and a disabled Unity component gets no Update, so it
        // stays still until something enables it.
        Add<ShowHelpPopup>("HelpPopup").gameObject.AddComponent<TweenPosition>().enabled = false;
        Button<SaveDrone>(null, "SaveButton", "Save");
        Button<LoadDefaultDrone>(null, "ResetButton", "Default Drone");
        Button<StartTestDrive>(null, "TestFlightButton", "Test Flight");
        // The demo page is the demo mission selection, the same value that the flying scenes' exit
        // buttons use.
        Button<ExitToDroneSelection>(null, "ExitButton", "Exit").PageToLoadDemo = EMainMenuPage.DemoMissionSelection;
        root.SetActive(true);
    }

    /// <summary>A click, then a key press, binds the selected part's key.</summary>
    private static void KeySelector(GameObject parent, string name, bool main)
    {
        // The BoxCollider gives the selector a shape that can take clicks, and MainKey tells the
        // main binding from the secondary one.
        var selector = Add<BoxCollider>(name, parent).gameObject.AddComponent<BindedKeySelector>();
        selector.gameObject.layer = Interface;
        selector.MainKey = main;
        selector.KeyLabel = selector.gameObject.AddComponent<UILabel>();
    }

    /// <summary>
    /// A switch between one and two keys: a labelled collider on the Interface layer whose
    /// ShowDualKey carries the Show value passed in.
    /// </summary>
    private static void DualKey(GameObject parent, string name, string text, bool dual)
    {
        var button = Add<BoxCollider>(name, parent);
        button.gameObject.layer = Interface;
        button.gameObject.AddComponent<UILabel>().text = text;
        button.gameObject.AddComponent<ShowDualKey>().Show = dual;
    }
}
