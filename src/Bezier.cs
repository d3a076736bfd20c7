/*
 * Evaluates a point on a Bezier curve of any degree. xCurve weights each control point by its
 * Bernstein term, using the binomial coefficients from Binomial, and sums both coordinates, so it
 * returns the full 2D point.
 */
using UnityEngine;

/// <summary>
/// Helper class with simplified Bezier drawing method
/// </summary>
public static class Bezier
{

    /// <summary>
    /// Calculate x-position of vector for provided position in array with provided step
    /// </summary>
    /// <param name="l">Description step indicator, frm 0 to 1</param>
    /// <param name="vectorArray">Array of vectors with horizontal positions</param>
    /// <returns>Updated vector position</returns>
    public static Vector2 xCurve (float l, Vector2[] vectorArray)
    {
        int n = vectorArray.Length;
        float[] coef = Binomial(n);
        float x = 0f, y = 0f;
        for (int k = 0; k < n; k++) {
            // With n control points the degree is n-1, so point k is weighted by
            // C(n-1,k)·(1-l)^(n-1-k)·l^k; at l = 0 only the first point counts and at l = 1 only
            // the last.
            x += (vectorArray[k].x * Mathf.Pow((1f - l), (float)(n - k - 1)) * Mathf.Pow(l, (float)k) * coef[k]);
            y += (vectorArray[k].y * Mathf.Pow((1f - l), (float)(n - k - 1)) * Mathf.Pow(l, (float)k) * coef[k]);
        }
        return new Vector2(x, y);
    }

    /// <summary>
    /// Helper method for the Bezier function
    /// </summary>
    /// <param name="n">greater than zero integer describing number of points in the Bezier array</param>
    private static float[] Binomial (int n)
    {
        float[] coef = new float[n];
        int start = n - 1;
        for (int k = 0; k < start+1; k++) {
            float num = 1f;
            for (int i = 1; i <= k; i++) {
                // Builds C(start,k) as a running product of (start-i+1)/i; start 3 gives 1, 3, 3,
                // 1.
                num *= ((1f + start - i) / i);
            }
            coef[k] = num;
        }
        return coef;
    }

}
