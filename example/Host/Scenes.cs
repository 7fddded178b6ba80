using UnityEngine;

/// <summary>
/// The bare objects of each level, as the engine would load them from the level's scene: no art,
/// only the objects the game looks up.
/// </summary>
public static class Scenes
{
    static GameObject Make(string name, Transform parent, Vector3 position)
    {
        GameObject obj = new GameObject(name);
        if (parent != null)
            obj.transform.parent = parent;
        obj.transform.localPosition = position;
        return obj;
    }

    public static void Build(string level)
    {
        if (level == "Login")
            BuildSplash();
        else if (level.StartsWith("SCENE_D_"))
            BuildTrack();
    }

    /// <summary>
    /// The splash: the title art for each layout and language (its title hidden until shown), the
    /// logos, the press button and the camera.
    /// </summary>
    static void BuildSplash()
    {
        foreach (string layout in new[] { "GameLook", "GameLookSmall" })
            foreach (string language in new[] { "en", "zh-Hans", "zh-Hant" })
                Make("Title", Make(layout + "-" + language, null, Vector3.zero).transform, Vector3.zero).active = false;
        foreach (string name in new[] { "Logo", "LogoBig", "LogoSmall", "Press-en", "LogoMask", "LogoBig_Zh",
            "Logo_icon_Zh", "Logo_title_Zh", "LogoBy_Zh" })
            Make(name, null, Vector3.zero);
        Make("Main Camera", null, Vector3.zero).AddComponent<Camera>();
    }

    /// <summary>
    /// The Port track (see Resources/Track/Port.txt): the cameras, the start grid of six points
    /// behind the goal at (0, 0) facing +z, the road, the death zone beyond the top of the loop and
    /// the prop box holder.
    /// </summary>
    static void BuildTrack()
    {
        GameObject camera = Make("MainCamera", null, new Vector3(0, 5, -30));
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraManager>();
        Make("EffectCamera", null, Vector3.zero).AddComponent<Camera>().depth = -1;

        Transform startLine = Make("StartLine", null, Vector3.zero).transform;
        for (int i = 0; i < 6; i++)
            Make("Start" + i, startLine, new Vector3(i % 2 == 0 ? -3 : 3, 0, -6 - 4 * i));

        Transform colliders = Make("Colliders", null, Vector3.zero).transform;
        MeshCollider road = Make("Road", colliders, Vector3.zero).AddComponent<MeshCollider>();
        road.center = new Vector3(-50, -0.5f, 0);
        road.size = new Vector3(200, 1, 300);
        MeshCollider death = Make("DeathCollide", colliders, new Vector3(0, 0, 160)).AddComponent<MeshCollider>();
        death.size = new Vector3(40, 10, 20);
        death.isTrigger = true;

        Make("Item", Make("Scene", null, Vector3.zero).transform, Vector3.zero);
    }
}
