/*
 * Fills static sine and cosine tables for whole degrees 0 to 359 on the first initSenCos call;
 * later calls do nothing.
 */
using UnityEngine;

public class TablaSenoCoseno {

	static bool hasInstanced = false;
	public static float[] SenArray;
	public static float[] CosArray;
	public static void initSenCos()
	{
		if (!hasInstanced)
		{
			SenArray = new float[360];
			CosArray = new float[360];
			for (int i = 0; i < 360; i++)
			{
				SenArray[i] = Mathf.Sin(i * Mathf.Deg2Rad);
				CosArray[i] = Mathf.Cos(i * Mathf.Deg2Rad);
			}
			hasInstanced = true;
		}
	}

}
