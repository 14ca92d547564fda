/*
 * Pushes inspector-set sky, water and fog colors, fog range and sun direction into global shader
 * properties once at startup.
 */
using UnityEngine;

public class MainMenuSeaSetup : MonoBehaviour
{
	public Color colorLight;
	public Color colorSky;
	public Color colorSkySun;
	public Color colorWater;
	public Color colorHorizon;
	public Color colorHorizonSun;
	public float fogStart, fogEnd;
	public GameObject sunLight;
	
	public virtual void Start ()
	{
		Shader.SetGlobalColor ("_ColorSun", colorLight);
		Shader.SetGlobalColor ("_ColorSky", colorSky);
		Shader.SetGlobalColor ("_ColorSkySun", colorSkySun);
		Shader.SetGlobalColor ("_ColorWater", colorWater);
		Shader.SetGlobalColor ("_ColorFog", colorHorizon);
		Shader.SetGlobalColor ("_ColorFogSun", colorHorizonSun);
		Shader.SetGlobalFloat ("_FogStart", fogStart);
		// Shaders get a length, not an end: start 50 and end 250 give 200.
		Shader.SetGlobalFloat ("_FogLength", fogEnd - fogStart);
		Shader.SetGlobalFloat ("_FogHeight", 100);
		// This is read only once, so later sun rotation is not reflected.
		Shader.SetGlobalVector ("_SunDir", sunLight.transform.forward);
	}
}
