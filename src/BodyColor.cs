/*
 * Serializable color entry with an id, two tints, and brightness, contrast and saturation factors
 * that default to neutral.
 */
using UnityEngine;

[System.Serializable]
public class BodyColor
{
	public string id;
	public Color color = Color.white;
	public Color smallCircle = Color.white;
	public float brightness = 1f;
	public float contrast = 1f;
	public float saturation = 1f;
}
