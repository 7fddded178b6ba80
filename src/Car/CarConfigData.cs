/*
 * Loads each kart model's tuning once from an XML text asset in Resources and serves it by
 * CarModeType. Init must run before either getter: Car.Init reads GetVehicleData and
 * CarManager.CreateCar reads GetPrefabPath. Both getters throw KeyNotFoundException for a model
 * the file lacks.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using UnityEngine;

/// <summary>
/// The tuning of one kart model: the plain vehicle's speed, acceleration, brake, steering and
/// wheel base, and the drift values VehicleShift takes.
/// </summary>
public class VehicleData
{
    public float fMaxSpeed, fAcceleration, fBrake, fMaxSteer, fWheelBase;
    public float fShiftMinSteer, fShiftMaxSteer, fShiftAutoMaxSteer;
    public float fShiftP1Speed, fShiftP1DownAcc, fShiftP1UpAcc;
    public float fShiftAng0, fShiftAng1, fShiftAng2;
    public float fShiftAcc0, fShiftAcc1, fShiftAcc2;
    public float fShiftBoostSpeed0, fShiftBoostSpeed1, fShiftBoostTime0, fShiftBoostTime1;
    public float fShiftBoostSmallTime, fShiftBoostBigTime;
    public float fShiftMaxSpeed, fShiftAutoMaxSpeed, fShiftAutoMotorScale, fShiftStiffnessFactor;
}

/// <summary>
/// Config/xmlConfig/CarConfig.xml: per kart model (CarModeType) its prefab and its VehicleData,
/// each value an element named as the VehicleData field.
/// </summary>
public class CarConfigData : TSingleton<CarConfigData>
{
    private Dictionary<CarModeType, string> m_Prefabs = new Dictionary<CarModeType, string>();
    private Dictionary<CarModeType, VehicleData> m_Datas = new Dictionary<CarModeType, VehicleData>();
    string xml_path = "Config/xmlConfig/CarConfig";

    public bool Init()
    {
        // Loading happens once. A file that yields no Car entries leaves the map empty, so the
        // next call parses it again.
        if (m_Datas.Count > 0)
        {
            return true;
        }
        TextAsset text = Resources.Load(xml_path) as TextAsset;
        if (null == text)
        {
            Debug.LogError("CarConfig.xml is missing");
            return false;
        }
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(text.text);
        foreach (XmlNode carNode in xml.SelectNodes("Cars/Car"))
        {
            // Type holds the enum member's name, such as CAR_RK, and Enum.Parse throws on any
            // other text. A later Car of the same type overwrites the earlier one.
            CarModeType type = (CarModeType)System.Enum.Parse(typeof(CarModeType), carNode.SelectSingleNode("Type").InnerText);
            m_Prefabs[type] = carNode.SelectSingleNode("Prefab").InnerText;
            VehicleData data = new VehicleData();
            foreach (XmlNode value in carNode.ChildNodes)
            {
                // Each child element whose name equals a VehicleData field is read as an
                // invariant-culture float. Type and Prefab match no field, so they are skipped,
                // and any field without an element stays 0.
                FieldInfo field = typeof(VehicleData).GetField(value.Name);
                if (null != field)
                {
                    field.SetValue(data, float.Parse(value.InnerText, CultureInfo.InvariantCulture));
                }
            }
            m_Datas[type] = data;
        }
        return true;
    }

    public string GetPrefabPath(CarModeType type)
    {
        return m_Prefabs[type];
    }

    public VehicleData GetVehicleData(CarModeType type)
    {
        return m_Datas[type];
    }
}
