/*
 * A trigger volume that teleports any car entering it: the car receives a COM_DATA message holding
 * its current position, as TELEPORT_CLIP_DEATH when m_ClipDeath is set or as TELEPORT_CUSTOM
 * otherwise.
 */
using UnityEngine;
using Misc;

public class ClipDeathCollider : MonoBehaviour {

    public bool m_ClipDeath;
	// Use this for initialization
	void Start () {
        Rigidbody rb = gameObject.AddComponent<Rigidbody>();
        rb.mass = 1000000000;
        rb.useGravity = false;
        rb.isKinematic = false;
	}

	// Update is called once per frame
	void Update () {
	
	}


    //触发器当有车辆碰撞其他物体时自动触发
    void OnTriggerEnter(Collider other)
    {

        //判断碰撞物体是否是在碰撞程序中的车辆
        Car car = CarUtil.FindCarInCollision(other);
        if (null != car)
        {
            // Colliders on these two trigger layers are skipped, so only the car's other colliders
            // set off a teleport.
            if (other.gameObject.layer == (int)GameLayer.LyTriggerHardToBackground)
            { return; }
            if (other.gameObject.layer == (int)GameLayer.LyTriggerView)
            { return; }
           
            ABMessageData cmdMsg = new COM_DATA();
            ((COM_DATA)cmdMsg).iValue = (int)COM_DATA.Type.BVALUE_MOVEPOS;

            ((COM_DATA)cmdMsg).vValue = car.GetPosition();

            // Both branches send the same message, position included; only the message id differs.
            if (m_ClipDeath)
            {
                CTMessagePipeline.sendMessage(car, COM_MESSAGE.TELEPORT_CLIP_DEATH, ref cmdMsg);
            }
            else
            {
                CTMessagePipeline.sendMessage(car, COM_MESSAGE.TELEPORT_CUSTOM, ref cmdMsg);
            } 
        }
       
    }

}
