/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Assets._Scripts.Obstacles
{
    public class HedgehogObstacleCantroller : MonoBehaviour
    {

    }
}
