/*
 * A behaviour whose Start and Update have no code, so it adds no logic to its object.
 */
namespace SimplyBullets
{
    using UnityEngine;

    public class BodyPart : MonoBehaviour
    {
        private void Start()
        {

        }

        private void Update()
        {

        }
    }
}
