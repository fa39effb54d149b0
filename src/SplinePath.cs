using UnityEngine;

/// <summary>
/// The spline endpoint, orientation and end-behaviour options each take their value from these
/// enums.
/// </summary>
public enum eEndPointsMode { AUTO, AUTOCLOSED, EXPLICIT}; // distinguish if the spline endings are rounded or have a specific propertie
public enum eOrientationMode { NODE, TANGENT }; // orientation of the followers (node : based on the node, tangent : based on the movement vector) 
public enum eWrapMode { ONCE, LOOP }; //end behaviour : destroy gameobject or end the path
