/*
 * Drains a level gauge while the mouse moves and lets it recover while the mouse is still. It does
 * this by comparing the pointer position between fixed-timestep updates.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace LevelGauge
{
    public class DemoDirector : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField]
        private LevelGauge levelGauge;

        
        [Header("Parameter")]
        public float attenuationRatio = 0.001f;


        private Vector3 previousMousePosition;
        private float   distanceMoved;


        private void Start()
        {
            var mouse = Mouse.current;
            // Seeding here keeps the first FixedUpdate from counting the jump from the zero vector
            // as movement.
            previousMousePosition = mouse.position.ReadValue();
        }


        private void FixedUpdate()
        {
            var mouse = Mouse.current;
            var mousePosition = mouse.position.ReadValue();

            distanceMoved = Vector2.Distance(mousePosition, previousMousePosition);

            if (distanceMoved > 0)
            {
                levelGauge.SubtractValue(distanceMoved * attenuationRatio);
            }
            else
            {
                levelGauge.OnRecovery();
            }

            previousMousePosition = mousePosition;
        }
    }
}
