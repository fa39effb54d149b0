/*
 * Callback signatures for the path end and for leaving or arriving at an indexed node.
 */
using UnityEngine;

public delegate void OnPathEndCallback();
public delegate void OnNodeLeavingCallback(int idxLeaving, SplineNode nodeLeaving);
public delegate void OnNodeArrivalCallback(int idxArrival, SplineNode nodeArrival);
