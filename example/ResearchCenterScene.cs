// The research center, as the Unity editor would hold it: the technology graph, the selected
// technology's details and its purchase.
using Assets.Nimbatus.GUI.PlanetLocation.Scripts;
using Assets.Nimbatus.GUI.ResearchCenter.Scripts;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Technology;
using UnityEngine;
using static Scene;

public static class ResearchCenterScene
{
    public static void Build()
    {
        var root = NewRoot();
        // The running mode gets its own object, as Flight does, here set to ResearchCenter.
        Add<SetRunningMode>("Mode").RunningMode = ERunningMode.ResearchCenter;
        PlanetLocationScene.Managers();
        Add<TechnologyManager>("Technology");
        // MainScene.Camera is given null here, where Flight passes it the player's object.
        MainScene.Camera(null);
        // Templates is deactivated, so the node and link prototypes under it stay inert; the graph
        // holds them only as prefabs to copy.
        var templates = Child(null, "Templates");
        templates.SetActive(false);
        var graph = Add<DisplayTechnologyGraph>("TechnologyGraph");
        // The node prototype gets a border sprite as a child, and colours: yellow when selected,
        // white when available.
        graph.TechnologyNodePrefab = Add<TechnologyNode>("Node", templates);
        graph.TechnologyNodePrefab.BorderSprite = Add<tk2dSprite>("Border", graph.TechnologyNodePrefab.gameObject);
        graph.TechnologyNodePrefab.SelectedColor = Color.yellow;
        graph.TechnologyNodePrefab.AvailableColor = Color.white;
        // The link prototype also goes under Templates and hangs off the node prototype; links
        // show green when researched and grey when not.
        graph.TechnologyNodePrefab.LinkPrefab = Add<TechnologyNodeLink>("Link", templates);
        graph.TechnologyNodePrefab.LinkPrefab.ResearchedColor = Color.green;
        graph.TechnologyNodePrefab.LinkPrefab.NotResearchedColor = Color.grey;
        // The title label and the default TweenPosition share the panel's object, while the
        // description and the icon are its children.
        var detail = Add<ShowTechnologyDetail>("TechnologyDetail");
        detail.gameObject.AddComponent<TweenPosition>();
        detail.TechnologyTitle = detail.gameObject.AddComponent<UILabel>();
        detail.TechnologyDescription = Add<UILabel>("Description", detail.gameObject);
        detail.TechnologyIcon = Add<tk2dSprite>("Icon", detail.gameObject);
        // The buy control keeps its own tween and label on one object, apart from the detail
        // panel.
        var buy = Add<UnlockSelectedTechnology>("BuyTechnology");
        buy.gameObject.AddComponent<TweenPosition>();
        buy.BuyLabel = buy.gameObject.AddComponent<UILabel>();
        // The exit button lies outside any page, directly under the scene root.
        Button<ExitToMissionControl>(null, "ExitButton", "Back to Mission Control");
        root.SetActive(true);
    }
}
