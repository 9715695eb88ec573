/*
 * Base for scene objects that move every frame: Update calls the subclass's Move, which can use
 * the controller, target point and speed.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public abstract class MovingObject : MonoBehaviour
    {
        public TrafficController controller;
        public Point target;
        public float speed;

        private void Update()
        {
            Move();
        }

        protected abstract void Move();
    }
}
