using UnityEngine;

    /// <summary>
    /// render color controller.
    /// </summary>
    public class RenderColorController : MonoBehaviour {

        /// <summary>
        /// A startTime of 0 means the color has not started yet. The first Update stamps it with
        /// Time.time.
        /// </summary>
        private class ColorData
        {
            public Color color;
            public Color oriColor;
            public float duration;
            /// <summary>
            /// Values between 0 and 1 mix the two colors in between.
            /// </summary>
            public float weight; //1 = 100% colored  ,0 = 100%normal color
            public float startTime;
        }

        private ColorData lerpColor;
        private ColorData instantColor;

        /// <summary>
        /// make through color(base color that is a global color).
        /// 角色紅化
        /// </summary>
        /// <param name='color'>
        /// Color.
        /// </param>
        /// <param name='dur'>
        /// Dur.
        /// </param>
        public void Blend(Color color,float dur,float weight)
        {
            instantColor = new ColorData();
            instantColor.color = color;
            instantColor.duration = dur;
            instantColor.weight = weight;
        }

        /// <summary>
        /// make local color which is plus color of base color.
        /// 角色光照
        /// </summary>
        /// <param name='color'>
        /// Color.
        /// </param>
        /// <param name='dur'>
        /// Dur.
        /// </param>
        public void Fade(Color color, float dur,float weight)
        {
            lerpColor = new ColorData();
            lerpColor.color = color;
            lerpColor.duration = dur;
            lerpColor.weight = weight;
        }

        /// <summary>
        /// The lerp color is applied first and the instant color after it, so while the instant
        /// color is live it wins in that frame.
        /// </summary>
        void Update()
        {
            // Materials without _Color are left alone, and both timers are paused.
            if (!renderer.material.HasProperty ("_Color"))
            {
                return;
            }
            UpdateLerpColor();
            UpdateInstantColor();
        }

        private void UpdateInstantColor()
        {
            if (instantColor != null)
            {
                float fTimeNow = Time.time;
                ColorData data = instantColor;
                if (data.startTime.Equals(0f))
                {
                    data.startTime = fTimeNow;
                }
                if (data.startTime + data.duration > fTimeNow)
                {
                    renderer.material.color = data.color;
                    renderer.material.SetFloat("_Weight", data.weight);
                }
                else
                {
                    // When the instant color expires, the lerp color's target and weight are
                    // restored.
                    instantColor = null;
                    //whether lerp color is editing or over ,if instant color is not available,then turn it into lerp color.
                    if(lerpColor != null)
                    {
                        renderer.material.color = lerpColor.color;
                        renderer.material.SetFloat("_Weight", lerpColor.weight);
                    }
                }
            }
        }

        private void UpdateLerpColor()
        {
            if (lerpColor != null)
            {
                float fTimeNow = Time.time;
                ColorData data = lerpColor;
                if (data.startTime.Equals(0f))
                {
                    data.startTime = fTimeNow;
                    // The material's color at start becomes the lerp origin.
                    data.oriColor = renderer.material.color;
                }
                if (data.startTime + data.duration > fTimeNow)
                {
                    // t runs from 0 toward 1. For example, with a duration of 2 s and 0.5 s
                    // elapsed, t is 0.25.
                    renderer.material.color = Color.Lerp(data.oriColor, data.color, (Time.time - data.startTime) / data.duration);
                    renderer.material.SetFloat("_Weight", data.weight);
                }
                else
                {
                    renderer.material.color = data.color;
                    renderer.material.SetFloat("_Weight", data.weight);
                }
            }
        }
   }
