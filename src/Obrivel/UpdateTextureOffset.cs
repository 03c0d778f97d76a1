/*
 * Scrolls this object's main texture each physics step. Time times DeltaSpeed is wrapped into 0..1
 * and drives the enabled axes from 1 to -1, or from -1 to 1 when Inverse is set. The Renderer is
 * cached in Start, and if there is none nothing happens.
 */
using UnityEngine;
namespace Obrivel
{
    public class UpdateTextureOffset : MonoBehaviour
    {
        
        public bool offsetX = false;
        public bool offsetY = false;
        public float DeltaSpeed = 1f;//shze x 或 y offset 的 速度大小
        public bool Inverse = false;
        private string TextName = "_MainTex";

        private Renderer MyRenderer;
        private Vector2 newOffset;

        // Use this for initialization
        void Start()
        {
            
            this.MyRenderer = this.GetComponent<Renderer>();
            this.newOffset = Vector2.zero;
        }

        void FixedUpdate()
        {

            if (null == this.MyRenderer)
                return;

            float t = Time.time * DeltaSpeed;
            // The wrap keeps t in [0,1). For example, DeltaSpeed 0.5 at Time.time 3.4 gives 1.7 %
            // 1 = 0.7, so a non-inverse axis gets Lerp(1, -1, 0.7) = -0.4.
            t %= 1;
            if (offsetX){
                if (Inverse)
                {
                    this.newOffset.x = Mathf.Lerp(-1, 1, t);
                }
                else
                {
                    this.newOffset.x = Mathf.Lerp(1, -1, t);
                }
            }
            

            if (offsetY){
                if (Inverse)
                {
                    this.newOffset.y = Mathf.Lerp(-1, 1, t);
                }
                else
                {
                    this.newOffset.y = Mathf.Lerp(1, -1, t);
                }
            }

            // A disabled axis keeps its last value, which starts at zero.
            this.MyRenderer.material.SetTextureOffset(TextName, this.newOffset);


        }
    }
}
