/*
 * Holds one public transform reference, centerOfMass, and no behaviour.
 */
using UnityEngine;

namespace TankAI
{
    public class TankAITH : MonoBehaviour
    {
        public Transform centerOfMass;
    }
}
