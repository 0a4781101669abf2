// The weapon workshop, as the Unity editor would hold it: a list for each kind of module, the
// weapon built from the centred ones, and its save.
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.GUI.WeaponWorkshop.Scripts;
using Assets.Nimbatus.Scripts.Characters.Enemies.Weapons;
using Assets.Nimbatus.Scripts.Technology;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using UnityEngine;
using static Scene;

public static class WeaponWorkshopScene
{
    public static void Build()
    {
        var root = NewRoot();
        Add<ItemManager>("Items").EnemyWeaponBase = Resources.Load<EnemyWeapon>("Enemies/EnemyWeapon");
        Add<TechnologyManager>("Technology");
        var slot = Resources.Load<GameObject>("GUI/ItemSlot");
        var generate = Button<GenerateWeapon>(null, "GenerateButton", "Generate");
        generate.ShootingGridCenter = List<LoadShootingModules>("ShootingModules", slot);
        generate.ImpactGridCenter = List<LoadImpactModules>("ImpactModules", slot);
        generate.UpdateGridCenter = List<LoadUpgradeModules>("UpgradeModules", slot);
        generate.FixedToggle = Add<UIToggle>("FixedToggle");
        generate.ResultItemSlot = Object.Instantiate(slot, root.transform).GetComponent<ItemSlot>();
        generate.ResultItemSlot.name = "Result";
        Button<SaveWeapons>(null, "SaveButton", "Save Weapon").ItemSlot = generate.ResultItemSlot;
        Button<ExitToDroneSelection>(null, "ExitButton", "Exit").PageToLoadDemo = EMainMenuPage.DemoMissionSelection;
        root.SetActive(true);
    }

    /// <summary>A centred list of modules that the loader fills; the three loaders share their field names.</summary>
    private static UICenterOnChild List<T>(string name, GameObject slot) where T : Component
    {
        var grid = Add<UIGrid>(name);
        var panel = grid.gameObject.AddComponent<UIScrollView>();
        var center = grid.gameObject.AddComponent<UICenterOnChild>();
        var loader = grid.gameObject.AddComponent<T>();
        typeof(T).GetField("Grid").SetValue(loader, grid);
        typeof(T).GetField("Panel").SetValue(loader, panel);
        typeof(T).GetField("ItemPrefab").SetValue(loader, slot);
        return center;
    }
}
