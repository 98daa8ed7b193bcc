using UnityEngine;

namespace FenveFen {
    public static class WeightedRandom {

        /// <summary>
        /// given a group of weights return a parallel group of 0 - 1 ranges that add up to 1.0
        /// </summary>
        public static float[] CalcLookups(float[] weights) {

            // If every weight is zero, each lookup becomes 0/0, which is NaN.
            float totalprobability = 0;
            //calculate the total weight
            for (int i = 0; i < weights.Length; i++) {
                totalprobability += weights[i];
            }

            float[] returnlookups = new float[weights.Length];

            //calcualte the 0-1 range lookup group
            for (int i = 0; i < weights.Length; i++) {
                // Each entry is the running sum of the normalized weights, so weights {1, 3} give
                // {0.25, 1.0}. The last entry comes out at about 1.
                returnlookups[i] = ((weights[i] / totalprobability) + (i == 0 ? 0.0f : returnlookups[i - 1]));
            }
            return returnlookups;

        }
        private static int binary_search(float needle, float[] lookups) {
            //at the top of the range   
            //needle was 1
            int hi = lookups.Length - 1;
            //at the bottom of the range
            //needle was 0
            int lo = 0;
            //start in the middle of the range
            int mid = 0;

            // A single range always wins. An empty array also returns 0 here, so the public
            // callers check the length first.
            if (lookups.Length < 2) {
                return 0;
            }

            while (lo < hi) {
                mid = (hi + lo) / 2;
                if (lookups[mid] < needle) {
                    lo = mid + 1;
                } else if (lookups[mid] > needle) {
                    hi = mid - 1;
                } else {
                    return mid;
                }
            }
            if (lo != hi) {
                return mid;
            } else {
                // Picks the first range whose upper bound reaches the needle; a needle above a last
                // bound that rounding left under 1 picks the last range.
                return ((lookups[lo] >= needle) ? lo : System.Math.Min(lo + 1, lookups.Length - 1));
            }

        }

        //call this one with the weights and it'll return the used weighted index
        public static int RandomW(float[] weights) {
            weights = CalcLookups(weights);
            
            if (weights.Length > 0) {
                // Random.value spans 0 to 1 inclusive, the same span the lookups cover.
                return binary_search(Random.value, weights);
            } else {
                return -1;
            }
        }

        //if you just want to select from the list over and over, but rarely change the weights
        //call calcLookups and store the return value, and then pass that in and it'll return the weighted index
        public static int PrecalculatedRandomW(float[] lookups) {
            if (lookups.Length > 0) {
                return binary_search(Random.value, lookups);
            } else {
                return -1;
            }
        }
    }
}
