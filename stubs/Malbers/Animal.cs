// Stand-in for the Malbers Animal controller (MalbersAnimations.Animal): keeps the animal's life, trot speed and
// attack strength, and raises Jumped when the Jump input goes down. Moving the animal is the host's part.
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace MalbersAnimations
{
    public class Animal : MonoBehaviour
    {
        public float life = 100;
        public float TrotSpeed = 1;
        public float attackStrength = 1;

        public event Action Jumped;

        public bool IsInAir { get; private set; }

        void Update()
        {
            if (CrossPlatformInputManager.GetButtonDown("Jump"))
            {
                Jumped?.Invoke();
            }
        }
    }
}
