/*
 * Cycles the attached renderer's material color around the hue wheel at saturation and lightness
 * 0.5. Update advances the hue `i` in the range 0 to 1 and wraps it, and HSL2RGB turns each hue
 * into an RGB color.
 */
using UnityEngine;

public class Disco : MonoBehaviour 
{

	public float colorSpeed = 1.0f;	
	
	/// <summary>
	/// Current hue as a fraction of the full wheel.
	/// </summary>
	double i;
	// Use this for initialization
	void Start () 
	{
		renderer.material.color = Color.red;
		i = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		renderer.material.color = HSL2RGB(i, 0.5, 0.5);
		// With colorSpeed 1 the hue makes one full cycle per second.
		i+= colorSpeed * Time.deltaTime;
		if (i > 1.0)
		{
			// The hue resets to 0 instead of subtracting 1, so any overshoot past 1 is dropped.
			i = 0.0;	
		}
	}
	
	Color HSL2RGB( double h, double sl, double l)
    {
        double v;
        double r,g,b;
        r = l;   // default to gray
        g = l;
        b = l;
        // v is the largest channel. For l=0.5 and sl=0.5 it is 0.75.
        v = (l <= 0.5) ? (l * (1.0 + sl)) : (l + sl - l * sl);
        if (v > 0)
        {
            double m;
            double sv;
            int sextant;
            double fract, vsf, mid1, mid2;

            // m is the smallest channel, 2l - v. With v=0.75 it is 0.25.
            m = l + l - v;
            sv = (v - m) / v;
            h *= 6.0;
            sextant = (int)h;
            fract = h - sextant;
            vsf = v * sv * fract;
            mid1 = m + vsf;
            mid2 = v - vsf;
            // For example, h=0.25 gives sextant 1 and fract 0.5, so vsf=0.25 and mid2=0.5, which
            // yields the color (0.5, 0.75, 0.25).
            switch (sextant)
            {
            case 0:
                r = v;
                g = mid1;
                b = m;
                break;
            case 1:
                r = mid2;
                g = v;
                b = m;
                break;
            case 2:
                r = m;
                g = v;
                b = mid1;
                break;
            case 3:
                r = m;
                g = mid2;
                b = v;
                break;
            case 4:
                r = mid1;
                g = m;
                b = v;
                break;
            case 5:
                r = v;
                g = m;
                b = mid2;
                break;
            }
        }

        Color result = new Color((float)r, (float)g, (float)b);

        return result;
    }
}
