using System.Linq;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.GUI.DroneWorkshop;
using Assets.Nimbatus.GUI.DroneWorkshop.Scripts;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Technology;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons;
using UnityEngine;
using Xunit;

public class DroneWorkshopTests : GameTest
{
    /// <summary>The drone workshop as the game's scene holds it.</summary>
    public static void DroneWorkshopScene()
    {
        var root = NewSceneRoot();
        Add<SetRunningMode>("Mode").RunningMode = ERunningMode.DroneCustomization;
        Add<ItemManager>("Items");
        Add<TechnologyManager>("Technology");
        var camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        var drone = Add<DronePartManager>("Drone");
        Object.Instantiate(Resources.Load<RootDronePart>("Items/RootDronePart"), drone.transform).name = "RootDronePart";
        Add<NimbatusItemDropSurface>("DropSurface");

        var filter = Add<UIPopupList>("Filter");
        filter.gameObject.AddComponent<FilterDropDown>();
        var parts = Add<LoadDroneParts>("PartList");
        parts.Grid = parts.gameObject.AddComponent<UIGrid>();
        parts.Panel = parts.gameObject.AddComponent<UIScrollView>();
        parts.ItemPrefab = Resources.Load<GameObject>("GUI/ItemSlot");
        parts.Filter = filter.GetComponent<FilterDropDown>();

        Add<DisplayItemStats>("Stats").Label = root.transform.Find("Stats").gameObject.AddComponent<UILabel>();
        var keys = Add<TweenPosition>("KeySelector");
        var show = keys.gameObject.AddComponent<ShowKeySelector>();
        show.SingleKeyTween = Add<TweenPosition>("SingleKey", keys.gameObject);
        show.DualKeyTween = Add<TweenPosition>("DualKey", keys.gameObject);
        var mainKey = Add<BoxCollider>("MainKey", keys.gameObject).gameObject.AddComponent<BindedKeySelector>();
        mainKey.MainKey = true;
        mainKey.KeyLabel = mainKey.gameObject.AddComponent<UILabel>();

        var brains = Add<UIGrid>("BrainList");
        var loadBrains = brains.gameObject.AddComponent<LoadDroneBrains>();
        brains.gameObject.AddComponent<UICenterOnChild>();
        loadBrains.Grid = brains;
        loadBrains.Panel = brains.gameObject.AddComponent<UIScrollView>();
        loadBrains.ItemPrefab = parts.ItemPrefab;

        var name = Add<UILabel>("DroneName");
        var input = name.gameObject.AddComponent<SimpleInputLabel>();
        input.Label = name;
        name.gameObject.AddComponent<InputDroneName>().Input = input;
        Add<UILabel>("PartCount").gameObject.AddComponent<ShowNumberOfDroneParts>();
        Add<UILabel>("WeaponCount").gameObject.AddComponent<ShowNumberOfWeapons>();
        Add<SaveDrone>("SaveButton");
        Add<LoadDefaultDrone>("ResetButton");
        root.SetActive(true);
    }

    private static Vector3 ScreenPoint(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>Takes the listed item onto the cursor, moves it there and drops it.</summary>
    private static void PlacePart(string itemId, Vector3 world)
    {
        var slot = Object.FindObjectsOfType<ItemSlot>().First(s => s.Item.UniqueId == itemId);
        slot.SendMessage("OnClick");
        EngineHost.SetMousePosition(ScreenPoint(world));
        EngineHost.Step();
        Click("DropSurface");
    }

    [Fact]
    public void ABuiltDroneWithItsBindingBrainAndNameComesBackAfterAReload()
    {
        SaveGameManager.StartNewGame("Pilot");
        LoadScene("DroneWorkshopScene", DroneWorkshopScene);
        var root = DronePartManager.ActiveRootDronePart;
        Assert.Equal(5, DronePartManager.GetNumberOfDroneParts<DronePart>(root));
        ItemManager.ItemCache.First(i => i.UniqueId == "TimeSlowBrain").Unlocked = true;
        Find<LoadDroneBrains>("BrainList").SendMessage("Start");

        var hull = DronePartManager.GetAllDroneParts<DronePart>(root).First(p => p.UniqueId == "HullPlate");
        PlacePart("HullPlate", hull.transform.position + new Vector3(-1f, 0f, 0f));
        var weapon = DronePartManager.GetAllDroneParts<Weapon>(root).First();
        PlacePart("StarterBlaster", weapon.transform.position + new Vector3(1f, 0f, 0f));
        var placedWeapon = (Weapon)Assets.Nimbatus.Scripts.WorldObjects.Items.Selection.ItemSelector.SelectedItem;
        Assert.Equal(7, DronePartManager.GetNumberOfDroneParts<DronePart>(root));

        Click("MainKey");
        EngineHost.SetKey(KeyCode.F, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.F, false);
        Assert.Equal(KeyCode.F, placedWeapon.MainKeyCode);

        var brainSlot = Object.FindObjectsOfType<ItemSlot>().First(s => s.Item.UniqueId == "TimeSlowBrain");
        Find<UICenterOnChild>("BrainList").CenterOn(brainSlot.transform);
        EngineHost.Step();
        Click("DroneName");
        EngineHost.Type("Hornet\n");
        EngineHost.Step();
        Click("SaveButton");

        NimbatusSceneManager.ReloadCurrentScene();
        EngineHost.RunSeconds(0.5f);

        root = DronePartManager.ActiveRootDronePart;
        Assert.Equal(7, DronePartManager.GetNumberOfDroneParts<DronePart>(root));
        Assert.Equal(2, DronePartManager.GetNumberOfDroneParts<Weapon>(root));
        Assert.Contains(DronePartManager.GetAllDroneParts<Weapon>(root), w => w.MainKeyCode == KeyCode.F);
        Assert.Equal("TimeSlowBrain", root.DroneBrain.UniqueId);
        Assert.Equal("Hornet", Find<UILabel>("DroneName").text);
        Assert.Equal("Parts 7 / 500", Find<UILabel>("PartCount").text);
    }

    [Fact]
    public void TheListFollowsTheFilterAndADragIsCancelledOrRefusedAwayFromTheDrone()
    {
        SaveGameManager.StartNewGame("Pilot");
        LoadScene("DroneWorkshopScene", DroneWorkshopScene);
        var root = DronePartManager.ActiveRootDronePart;
        string[] Listed() => Find<UIGrid>("PartList").GetComponentsInChildren<ItemSlot>().Select(slot => slot.Item.UniqueId).OrderBy(id => id).ToArray();
        Assert.Equal(new[] { "Battery", "FuelTank", "HullPlate", "StarterBlaster", "Thruster" }, Listed());

        Find<UIPopupList>("Filter").value = "Batteries";
        EngineHost.Step();
        Assert.Equal(new[] { "Battery" }, Listed());

        // Far from the drone the part stays on the cursor; Escape then takes it away.
        PlacePart("Battery", new Vector3(30f, 30f, 0f));
        var dragged = DragAndDropHelper.DraggedItem;
        Assert.NotNull(dragged);
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Escape, false);
        Assert.Null(DragAndDropHelper.DraggedItem);
        Assert.False(dragged.gameObject.activeSelf);
        Assert.Equal(5, DronePartManager.GetNumberOfDroneParts<DronePart>(root));

        PlacePart("Battery", root.transform.position + new Vector3(0f, 0.5f, 0f));
        Assert.Equal(6, DronePartManager.GetNumberOfDroneParts<DronePart>(root));
        Click("ResetButton");
        Assert.Equal(5, DronePartManager.GetNumberOfDroneParts<DronePart>(DronePartManager.ActiveRootDronePart));
    }

    [Fact]
    public void TheMenuOffersTheTestDriveOnceTheDroneWasBuilt()
    {
        EngineHost.RegisterScene("DroneWorkshopScene", DroneWorkshopScene);
        LoadScene("MainMenuScene", MainMenuScene.Build);
        Click("NewGameButton");
        Click("SaveNameButton");
        Assert.Null(GameObject.Find("TestDriveButton"));

        Click("WorkshopButton");
        EngineHost.RunSeconds(0.2f);
        Assert.Equal("DroneWorkshopScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Click("SaveButton");
        LoadScene("MainMenuScene", MainMenuScene.Build);

        Assert.Equal("Drone1", DronePartManager.ActiveDroneType);
        Assert.NotNull(GameObject.Find("TestDriveButton"));
    }
}
