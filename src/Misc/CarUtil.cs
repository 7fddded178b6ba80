using UnityEngine;

namespace Misc
{
    /// <summary>
    /// The layers of a car's trigger objects that look around it: toward the background and ahead.
    /// </summary>
    public enum GameLayer
    {
        LyTriggerHardToBackground = 8,
        LyTriggerView = 9,
    }

    public static class CarUtil
    {
        /// <summary>
        /// The car that owns the collider: on the collider's object or one of its parents.
        /// </summary>
        public static Car FindCarInCollision(Collider collider)
        {
            for (Transform t = collider.transform; null != t; t = t.parent)
            {
                Car car = t.GetComponent<Car>();
                if (null != car)
                {
                    return car;
                }
            }
            return null;
        }
    }
}

/// <summary>
/// The data a message carries to a car.
/// </summary>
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

/// <summary>
/// Hands a message to the car it is for.
/// </summary>
public static class CTMessagePipeline
{
    public static void sendMessage(Car car, COM_MESSAGE message, ref ABMessageData data)
    {
        car.OnMessage(message, data);
    }
}
