using System;
using UnityEngine;

namespace Misc
{
    public enum GameLayer
    {
        LyTriggerHardToBackground = 8,
        LyTriggerView = 9,
    }

    public static class CarUtil
    {
        public static Car FindCarInCollision(Collider collider) { throw new NotImplementedException("group E"); }
    }
}

public class ABMessageData
{
}

public class COM_DATA : ABMessageData
{
    public enum Type
    {
        BVALUE_MOVEPOS,
    }

    public int iValue;
    public Vector3 vValue;
}

public enum COM_MESSAGE
{
    TELEPORT_CLIP_DEATH,
    TELEPORT_CUSTOM,
}

public static class CTMessagePipeline
{
    public static void sendMessage(Car car, COM_MESSAGE message, ref ABMessageData data) { throw new NotImplementedException("group E"); }
}
