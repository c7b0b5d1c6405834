using System;

namespace ttCore {
    static class MathUtils {
        /// <summary>
        /// Fractional part: v - floor(v), in [0, 1).
        /// </summary>
        public static float Frac(float v) { return v - (float)Math.Floor(v); }
    }
}
