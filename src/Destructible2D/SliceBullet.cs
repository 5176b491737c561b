using UnityEngine;

namespace Destructible2D
{
    public class SliceBullet : TankLaserBullet
    {

        //The shape of the slice when it stamps the Destructibles in the scene
        [Tooltip("The shape of the slice when it stamps the Destructibles in the scene")]
        public Texture2D StampTex;
        //The thickness of the slice line
        [Tooltip("The thickness of the slice line")]
        public float Thickness = 1.0f;
        //How hard the stamp should be
        [Tooltip("How hard the stamp should be")]
        public float Hardness = 1.0f;
        private Vector3 startPos;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The slice runs from where the beam was enabled to where it is when disabled, so this
            // start must be captured after the base setup.
            startPos = _myTF.position;
        }

        private void OnDisable()
        {
            // Cutting happens once, when the beam is turned off or despawned, not on each hit.
            D2dDestructible.SliceAll(startPos, _myTF.position, Thickness, StampTex, Hardness);
        }
    }
}
