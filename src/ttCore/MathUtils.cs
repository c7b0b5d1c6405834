using System;

namespace ttCore {
    static class MathUtils {
        /// Fractional part: v - floor(v), in [0, 1).
        public static float Frac(float v) { return v - (float)Math.Floor(v); }
    }
}
