/*
 * Plays the drone workshop, the weapon workshop and the main menu through simulated clicks, keys
 * and mouse positions. It then checks part counts, key bindings, the chosen brain, the drone's
 * name and what a save brings back. PlacePart takes a part from its list slot onto the cursor and
 * drops it at a world point. It therefore needs the main camera and the slot list of the loaded
 * scene. A new pilot's drone counts five parts, and each successful drop adds one, so the counts
 * below read 5, 6 or 7.
 */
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
    /// <summary>
    /// Maps a world point to screen coordinates through the main camera, the form SetMousePosition
    /// takes.
    /// </summary>
    private static Vector3 ScreenPoint(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>Takes the listed item onto the cursor, moves it there and drops it.</summary>
    private static void PlacePart(string itemId, Vector3 world)
    {
        // Takes the first slot in the scene whose item has this id; First throws if no slot lists
        // it, so the part must be shown under the current filter and list.
        var slot = Object.FindObjectsOfType<ItemSlot>().First(s => s.Item.UniqueId == itemId);
        // The click puts the item on the cursor, the mouse moves, and one step lets the dragged
        // part follow before the drop surface is clicked.
        slot.SendMessage("OnClick");
        EngineHost.SetMousePosition(ScreenPoint(world));
        EngineHost.Step();
        Click("DropSurface");
    }

    [Fact]
    public void ABuiltDroneWithItsBindingBrainAndNameComesBackAfterAReload()
    {
        SaveGameManager.StartNewGame("Pilot");
        LoadScene("DroneWorkshopScene");
        var root = DronePartManager.ActiveRootDronePart;
        Assert.Equal(5, DronePartManager.GetNumberOfDroneParts<DronePart>(root));
        // Unlocking TimeSlowBrain and then running Start on BrainList again makes the brain's slot
        // available to the lookup further down.
        ItemManager.ItemCache.First(i => i.UniqueId == "TimeSlowBrain").Unlocked = true;
        Find<LoadDroneBrains>("BrainList").SendMessage("Start");

        var hull = DronePartManager.GetAllDroneParts<DronePart>(root).First(p => p.UniqueId == "HullPlate");
        // The new hull plate goes one unit left of the existing one and the blaster one unit right
        // of the existing weapon, each next to a part already on the drone.
        PlacePart("HullPlate", hull.transform.position + new Vector3(-1f, 0f, 0f));
        var weapon = DronePartManager.GetAllDroneParts<Weapon>(root).First();
        PlacePart("StarterBlaster", weapon.transform.position + new Vector3(1f, 0f, 0f));
        // After a drop the placed part is the selected item, which is how the new weapon is found;
        // 5 parts plus the 2 placed make 7.
        var placedWeapon = (Weapon)Assets.Nimbatus.Scripts.WorldObjects.Items.Selection.ItemSelector.SelectedItem;
        Assert.Equal(7, DronePartManager.GetNumberOfDroneParts<DronePart>(root));

        // MainKey waits for a key; F is held for a single step and released, which binds it to the
        // selected weapon.
        Click("MainKey");
        EngineHost.SetKey(KeyCode.F, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.F, false);
        Assert.Equal(KeyCode.F, placedWeapon.MainKeyCode);

        var brainSlot = Object.FindObjectsOfType<ItemSlot>().First(s => s.Item.UniqueId == "TimeSlowBrain");
        // Centring the brain list on the slot chooses that brain; the step lets the choice take
        // effect before the name is entered.
        Find<UICenterOnChild>("BrainList").CenterOn(brainSlot.transform);
        EngineHost.Step();
        Click("DroneName");
        // The trailing newline ends name entry.
        EngineHost.Type("Hornet\n");
        EngineHost.Step();
        Click("SaveButton");
        // What the save wrote comes back from the disk.
        SaveGameManager.LoadGame(SaveGameManager.GetSaveGameFolderPath());

        // Reloading the scene after loading the save folder rebuilds the drone, so the checks
        // below read only what the save wrote.
        NimbatusSceneManager.ReloadCurrentScene();
        EngineHost.RunSeconds(0.5f);

        root = DronePartManager.ActiveRootDronePart;
        Assert.Equal(7, DronePartManager.GetNumberOfDroneParts<DronePart>(root));
        // Two weapons: the drone's starting one and the placed blaster.
        Assert.Equal(2, DronePartManager.GetNumberOfDroneParts<Weapon>(root));
        Assert.Contains(DronePartManager.GetAllDroneParts<Weapon>(root), w => w.MainKeyCode == KeyCode.F);
        Assert.Equal("TimeSlowBrain", root.DroneBrain.UniqueId);
        Assert.Equal("Hornet", Find<UILabel>("DroneName").text);
        // The counter shows 7 parts against a limit of 500.
        Assert.Equal("Parts 7 / 500", Find<UILabel>("PartCount").text);

        // A click picks a loaded part up, selected for a new key, until the drop surface places it;
        // the root is only selected.
        var loaded = DronePartManager.GetAllDroneParts<Weapon>(root).First(w => w.MainKeyCode == KeyCode.F);
        // While the part is on the cursor it is not counted, so the drone shows 6 until the drop.
        loaded.SendMessage("OnClick");
        Assert.Same(loaded, DragAndDropHelper.DraggedItem);
        Assert.Equal(6, DronePartManager.GetNumberOfDroneParts<DronePart>(root));
        Click("MainKey");
        EngineHost.SetKey(KeyCode.G, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.G, false);
        // Half a unit above the root the drop reattaches the part: the count is back to 7 and its
        // key is now G.
        EngineHost.SetMousePosition(ScreenPoint(root.transform.position + new Vector3(0f, 0.5f, 0f)));
        EngineHost.Step();
        Click("DropSurface");
        Assert.Equal(7, DronePartManager.GetNumberOfDroneParts<DronePart>(root));
        Assert.Equal(KeyCode.G, loaded.MainKeyCode);
        // A click on the root selects it and leaves nothing dragged.
        root.SendMessage("OnClick");
        Assert.Null(DragAndDropHelper.DraggedItem);
        Assert.Same(root, Assets.Nimbatus.Scripts.WorldObjects.Items.Selection.ItemSelector.SelectedItem);
    }

    [Fact]
    public void TheListFollowsTheFilterAndADragIsCancelledOrRefusedAwayFromTheDrone()
    {
        SaveGameManager.StartNewGame("Pilot");
        LoadScene("DroneWorkshopScene");
        var root = DronePartManager.ActiveRootDronePart;
        // Ids of the slots under PartList, sorted so that the comparison does not depend on grid
        // order.
        string[] Listed() => Find<UIGrid>("PartList").GetComponentsInChildren<ItemSlot>().Select(slot => slot.Item.UniqueId).OrderBy(id => id).ToArray();
        Assert.Equal(new[] { "Battery", "FuelTank", "HullPlate", "StarterBlaster", "Thruster" }, Listed());

        // The filter still follows after its panel was hidden and shown again.
        var panel = Find<Transform>("PartListPanel").gameObject;
        // Hiding and showing the panel runs its disable and enable paths before the filter value
        // changes.
        panel.SetActive(false);
        panel.SetActive(true);
        // Setting the popup's value and stepping once narrows the list to the battery.
        Find<UIPopupList>("Filter").value = "Batteries";
        EngineHost.Step();
        Assert.Equal(new[] { "Battery" }, Listed());

        // Far from the drone the part stays on the cursor; Escape then takes it away.
        PlacePart("Battery", new Vector3(30f, 30f, 0f));
        // The point (30, 30) is far from the drone, so the drop leaves the battery on the cursor.
        var dragged = DragAndDropHelper.DraggedItem;
        Assert.NotNull(dragged);
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Escape, false);
        Assert.Null(DragAndDropHelper.DraggedItem);
        // Escape deactivates the dragged object instead of attaching it, and the drone still
        // counts 5.
        Assert.False(dragged.gameObject.activeSelf);
        Assert.Equal(5, DronePartManager.GetNumberOfDroneParts<DronePart>(root));

        // Next to the root the same drop attaches: 6 parts. After ResetButton the count is read
        // from ActiveRootDronePart again and is back to 5.
        PlacePart("Battery", root.transform.position + new Vector3(0f, 0.5f, 0f));
        Assert.Equal(6, DronePartManager.GetNumberOfDroneParts<DronePart>(root));
        Click("ResetButton");
        Assert.Equal(5, DronePartManager.GetNumberOfDroneParts<DronePart>(DronePartManager.ActiveRootDronePart));
    }

    [Fact]
    public void TheFreeHingeBuildsIntoTheDroneAndTheDirtModuleIntoAWeapon()
    {
        SaveGameManager.StartNewGame("Pilot");
        LoadScene("DroneWorkshopScene");
        // All items are unlocked after the first load, and the scene is loaded again before
        // FreeHinge is looked up in the list.
        Assets.Nimbatus.Scripts.WorldObjects.Items.ItemManager.UnlockAllItems();
        LoadScene("DroneWorkshopScene");
        var root = DronePartManager.ActiveRootDronePart;
        var hull = DronePartManager.GetAllDroneParts<DronePart>(root).First(p => p.UniqueId == "HullPlate");
        PlacePart("FreeHinge", hull.transform.position + new Vector3(0f, 1f, 0f));
        Assert.Contains(DronePartManager.GetAllDroneParts<DronePart>(root), p => p is Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Components.FreeHinge);

        LoadScene("WeaponWorkshopScene");
        // The Result slot may show the same item, so it is excluded; slots with no item are
        // skipped.
        var dirt = Object.FindObjectsOfType<ItemSlot>().First(slot => slot.Item != null && slot.Item.UniqueId == "DirtImpact" && slot.name != "Result");
        Find<UICenterOnChild>("ImpactModules").CenterOn(dirt.transform);
        // Half a second lets the list settle on the dirt module before GenerateButton builds a
        // weapon into Result, whose impact module must be a DirtModule.
        EngineHost.RunSeconds(0.5f);
        Click("GenerateButton");
        Assert.IsType<Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules.DirtModule>(((Weapon)Find<ItemSlot>("Result").Item).ImpactModule);
    }

    [Fact]
    public void TheMenuOffersTheTestDriveOnceTheDroneWasBuilt()
    {
        LoadScene("MainMenuScene");
        Click("NewGameButton");
        Click("SaveNameButton");
        // A fresh save made from the menu shows no TestDriveButton.
        Assert.Null(GameObject.Find("TestDriveButton"));

        Click("WorkshopButton");
        // 0.2 seconds run before the active scene is checked.
        EngineHost.RunSeconds(0.2f);
        Assert.Equal("DroneWorkshopScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Click("SaveButton");
        LoadScene("MainMenuScene");

        // After the workshop save the active drone type is Drone1 and the menu shows the button.
        Assert.Equal("Drone1", DronePartManager.ActiveDroneType);
        Assert.NotNull(GameObject.Find("TestDriveButton"));
    }
}
