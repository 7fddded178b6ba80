using System;
using System.Collections.Generic;
using UnityEngine;

public class RankMaker
{
    private static RankMaker instance = null;
    public static RankMaker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RankMaker();
            }
            return instance;
        }
    }

    public bool Active;

    public void StartState(float[] timeLength, float[] distanceBias) { throw new NotImplementedException("group C"); }
    public void UninitState() { throw new NotImplementedException("group C"); }
}

public class WayPoint
{
    private static WayPoint instance = null;
    public static WayPoint Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new WayPoint();
            }
            return instance;
        }
    }

    public void Init(string propWay) { throw new NotImplementedException("group C"); }
    public void Destroy() { throw new NotImplementedException("group C"); }
}

public class PropManager : TSingleton<PropManager>
{
    public void Init() { throw new NotImplementedException("group C"); }
    public void SetScenePropBoxes(string sceneBox, GameObject parent) { throw new NotImplementedException("group C"); }
    public void Clear() { throw new NotImplementedException("group C"); }
    public void DestrotyPropBox() { throw new NotImplementedException("group C"); }
    public void UnInit() { throw new NotImplementedException("group C"); }
}

public class RandomPickProp
{
    private static RandomPickProp instance = null;
    public static RandomPickProp Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RandomPickProp();
            }
            return instance;
        }
    }

    public void Init() { throw new NotImplementedException("group C"); }
}

public enum EnmCollisionLayer
{
    CL_GROUND,
    CL_GARDBAR,
    CL_TREE,
    CL_OBSTACLE,
    CL_DEEPWATER,
    CL_SHALLOWWATER,
}

public class CCollisionBody
{
}

public class CStaticCollisionBody : CCollisionBody
{
    public CStaticCollisionBody(GameObject obj, EnmCollisionLayer layer) { throw new NotImplementedException("group C"); }
    public CStaticCollisionBody(GameObject obj, EnmCollisionLayer layer, float radius) { throw new NotImplementedException("group C"); }
}

public class CTerrainCollisionBody : CCollisionBody
{
    public CTerrainCollisionBody(GameObject obj, EnmCollisionLayer layer) { throw new NotImplementedException("group C"); }
}

public class CollisionLayer
{
    private static CollisionLayer instance = null;
    public static CollisionLayer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CollisionLayer();
            }
            return instance;
        }
    }

    public void AddCollider(CCollisionBody body) { throw new NotImplementedException("group C"); }
    public void RemoveAllColliders() { throw new NotImplementedException("group C"); }
}

public static class Engine
{
    public static void DisableAutoRotate() { throw new NotImplementedException("group C"); }
    public static void EnableAutoRotate() { throw new NotImplementedException("group C"); }
    public static void UpdatePhysx() { throw new NotImplementedException("group C"); }
}

public class CameraManager
{
    public static CameraManager instance = null;

    public void Init() { throw new NotImplementedException("group C"); }
    public void UnInit() { throw new NotImplementedException("group C"); }
    public float GetAllTime() { throw new NotImplementedException("group C"); }
    public void ChangeNormal() { throw new NotImplementedException("group C"); }
    public void Update() { throw new NotImplementedException("group C"); }
}

public class SmoothCameraWithBumper : MonoBehaviour
{
    public static SmoothCameraWithBumper Instacne = null;

    public void ResetCamera() { throw new NotImplementedException("group C"); }
    public void UpdateEx() { throw new NotImplementedException("group C"); }
    public void FixedUpdateEx() { throw new NotImplementedException("group C"); }
}

public class FollowCamera
{
    private static FollowCamera instance = null;
    public static FollowCamera Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FollowCamera();
            }
            return instance;
        }
    }

    public void ShiftScaleAdjust(bool shift, float scale) { throw new NotImplementedException("group D"); }
}

public class EffectManager
{
    private static EffectManager instance = null;
    public static EffectManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EffectManager();
            }
            return instance;
        }
    }

    public static Camera sceneCamera;

    public void Init() { throw new NotImplementedException("group C"); }
}

public class MgrSprite : MonoBehaviour
{
    public void Init(Material material, int count, CameraClearFlags flags) { throw new NotImplementedException("group C"); }
}

public class FXSpeedy : MonoBehaviour
{
    public void Init(MgrSprite sprites) { throw new NotImplementedException("group C"); }
}

public class SceneUIManager
{
    private static SceneUIManager instance = null;
    public static SceneUIManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SceneUIManager();
            }
            return instance;
        }
    }

    public GameObject m_Loading;

    public void ShowIntroUI() { throw new NotImplementedException("group C"); }
    public void HideIntroUI() { throw new NotImplementedException("group C"); }
    public void InitSceneUI() { throw new NotImplementedException("group C"); }
    public void CountDown(int time) { throw new NotImplementedException("group C"); }
    public void DisableCountDown() { throw new NotImplementedException("group C"); }
    public void SetRaceStarted(bool started) { throw new NotImplementedException("group C"); }
    public void ShowTime(float time) { throw new NotImplementedException("group C"); }
    public void ShowLap(int lap) { throw new NotImplementedException("group C"); }
    public void ShowSmallMap() { throw new NotImplementedException("group C"); }
    public void ShowSlider(bool show) { throw new NotImplementedException("group C"); }
    public void ShowRealtimeRank() { throw new NotImplementedException("group C"); }
    public void ShowRankUI() { throw new NotImplementedException("group C"); }
    public void ShowRankUI(bool online, bool show) { throw new NotImplementedException("group G"); }
}

public class InputManager
{
    private static InputManager instance = null;
    public static InputManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new InputManager();
            }
            return instance;
        }
    }

    public bool bTouchMode_Break;

    public float CurrentSteering
    {
        get { throw new NotImplementedException("group C"); }
    }

    public bool CheckSwap() { throw new NotImplementedException("group C"); }
    public bool CheckBoost() { throw new NotImplementedException("group C"); }
    public bool IsAccelerate() { throw new NotImplementedException("group C"); }
    public bool CheckShift() { throw new NotImplementedException("group D"); }
    public bool CheckHandbrake() { throw new NotImplementedException("group D"); }
    public CONTROL_TYPE LoadControlType() { throw new NotImplementedException("group D"); }
    public IEnumerable<Vector2> GetTouchPoints() { throw new NotImplementedException("group B"); }
}

public class DriveManager
{
    private static DriveManager instance = null;
    public static DriveManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DriveManager();
            }
            return instance;
        }
    }

    public void Drive() { throw new NotImplementedException("group C"); }
    public void SetCanDrive(bool canDrive) { throw new NotImplementedException("group C"); }
}

public static class NiLog
{
    public static string strMessage = string.Empty;

    public static int GetLinesNumber() { throw new NotImplementedException("group C"); }
    public static int GetLinesNumberX() { throw new NotImplementedException("group C"); }
    public static void Clear() { throw new NotImplementedException("group C"); }
    public static void ClearX() { throw new NotImplementedException("group C"); }
}

public static class Utility
{
    public static Transform FindChildTranform(Transform parent, string name) { throw new NotImplementedException("group C"); }
    public static void CPU_Profile_Begin() { throw new NotImplementedException("group C"); }
    public static void CPU_Profile_Begin_X() { throw new NotImplementedException("group C"); }
    public static void CPU_Profile_End(string label) { throw new NotImplementedException("group C"); }
    public static void CPU_Profile_End_X(string label) { throw new NotImplementedException("group C"); }
}
