// The wave fight that a travel event's decision starts, as the Unity editor would hold it: the
// player's drone, the waves from their spawn points, the intro and the way back to the outcome.
using Assets.Nimbatus.GUI.TravelEvent.Scripts;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Events;
using UnityEngine;
using static Scene;

public static class WaveAttackScene
{
    public static void Build()
    {
        var root = NewRoot();
        TestAreaScene.Flight(ERunningMode.AmbushEvent);
        var intro = Add<IntroDisplayManager>("Intro");
        intro.Tween = intro.gameObject.AddComponent<TweenPosition>();
        intro.TitleLabel = intro.gameObject.AddComponent<UILabel>();
        intro.TextLabel = Add<UILabel>("IntroText", intro.gameObject);
        var attack = Add<WaveAttackManager>("Waves");
        attack.TotalWaveCount = 1;
        attack.TimePerWave = 60f;
        attack.SpawnTransforms = new[] { Child(attack.gameObject, "Spawn").transform };
        attack.SpawnTransforms[0].position = new Vector3(30f, 0f, 0f);
        Button<ContinueTravel>(null, "ContinueButton", "Continue");
        root.SetActive(true);
    }
}
