/// <summary> Input response time scale. </summary>
[System.Serializable]
public class InputResponseTimeScale
{
		/// <summary> The bpm. </summary>
		public float bpm;

		/// <summary> The scale. </summary>
		public float scale;
}
