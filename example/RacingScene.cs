// The race, as the Unity editor would hold it: the player's drone, the generated track with its
// opponents, the countdown, the leader board, the race time, the reward and the track's picture.
using Assets.Nimbatus.GUI.PlanetLocation.Scripts;
using Assets.Nimbatus.GUI.RaceLocation.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Races.RacetrackGeneration;
using UnityEngine;
using static Scene;

public static class RacingScene
{
    public static void Build()
    {
        var root = NewRoot();
        // Flight supplies the running mode (DroneRace here), the managers, a world controller
        // without terrain, the player at the origin and the camera that follows it.
        TestAreaScene.Flight(ERunningMode.DroneRace);
        Add<StarmapManager>("Starmap");
        var track = Add<RaceTrackManager>("RaceTrack");
        // The tile set is loaded from Resources when the scene is built; if the asset is missing,
        // Resources.Load returns null and the field stays null.
        track.TrackPartSet = Resources.Load<TrackPartTileSet>("RaceTrack/TileSet");
        track.RacerColors = new[] { Color.red, Color.green, Color.blue, Color.yellow };
        var countdown = Add<StartRaceCountdown>("Countdown");
        countdown.CountDownTween = countdown.gameObject.AddComponent<TweenPosition>();
        countdown.CountdownLabel = countdown.gameObject.AddComponent<UILabel>();
        // The countdown starts at 3, with its tween and label on the countdown's own object.
        countdown.Countdown = 3;
        // A null parent puts these labels directly under the scene root rather than on a page.
        var board = Label<DisplayLeaderBoard>(null, "LeaderBoard");
        board.Label = board.GetComponent<UILabel>();
        board.PositionTween = board.gameObject.AddComponent<TweenPosition>();
        var time = Label<DisplayRaceTime>(null, "RaceTime");
        time.Label = time.GetComponent<UILabel>();
        time.PositionTween = time.gameObject.AddComponent<TweenPosition>();
        var reward = Label<DisplayRaceReward>(null, "RaceReward");
        reward.Label = reward.GetComponent<UILabel>();
        // The picture component sits on this orthographic camera and is given the same track
        // manager that generates the track.
        var picture = Add<Camera>("TrackCamera");
        picture.orthographic = true;
        picture.gameObject.AddComponent<TakeRaceTrackPicture>().RaceTrack = track;
        // Also placed under the scene root, with no page around it.
        Button<ExitToMissionControl>(null, "ExitButton", "Back to Mission Control");
        root.SetActive(true);
    }
}
