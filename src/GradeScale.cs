using System;

/// <summary> Information about the grade scale timing. </summary>
[Serializable]
public class GradeScale
{
		/// <summary> The scale. </summary>
		public float scale;

		/// <summary> The grade. </summary>
		public ChartGrade grade;
}
