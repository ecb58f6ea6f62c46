/*
 * Stores a serialized two-element int array, FixPosotion, on a component.
 */
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Controller
{
    public class MuzzleContainer : MonoBehaviour
    {
        [SerializeField]
        public int[] FixPosotion = new int[2];
    }
}
