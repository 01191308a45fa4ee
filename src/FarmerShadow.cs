/*
 * Builds a flat disc mesh of radius raycastDistance on the "Shadow" child and cuts it back
 * wherever box colliders on a fixed layer mask stand inside the disc, so the disc stops at their
 * near side. Update checks camera distance and movement. CalcConeAreas then turns each box into an
 * angular span with a straight boundary segment, SortConeAreas orders the spans by start angle,
 * and ResolveIntersectedAreas clips overlapping spans so the nearer boundary wins. MergeRays then
 * interleaves the span rays with 18 fixed rim rays by angle, and GenerateTriangleList emits a fan
 * from the centre vertex. All stages share FloatBuffer, NumConeAreas and the index arrays, so they
 * must run in this order within one frame, after Awake has filled the rim rays and allocated the
 * vertex arrays.
 */
using UnityEngine;

public class FarmerShadow : MonoBehaviour
{
	/// <summary>
	/// Stores the 18 fixed rim rays at ray slots from CIRCLE_RAY_OFFSET as (angle, 1, x, z) with a
	/// unit direction, then lays out the vertices used every frame: vertex 0 is the centre,
	/// vertices 1 to 18 are the rim at raycastDistance, and the rest are scratch vertices that
	/// GenerateTriangleList overwrites. Ray i gets angle i*20, and its direction agrees with
	/// GetAngle: i = 0 gives (-1, 0) at angle 0, and i = 9 gives (1, 0) at 180.
	/// </summary>
	private void Awake()
	{
		for (int i = 0; i < FarmerShadow.NUM_RAYS; i++)
		{
			this.FloatBuffer[4 * (FarmerShadow.CIRCLE_RAY_OFFSET + i)] = (float)i * 360f / 18f;
			this.FloatBuffer[4 * (FarmerShadow.CIRCLE_RAY_OFFSET + i) + 1] = 1f;
			this.FloatBuffer[4 * (FarmerShadow.CIRCLE_RAY_OFFSET + i) + 2] = Mathf.Sin((2f * i / 18f - 0.5f) * 3.14159274f);
			this.FloatBuffer[4 * (FarmerShadow.CIRCLE_RAY_OFFSET + i) + 3] = Mathf.Cos((2f * i / 18f - 0.5f) * 3.14159274f);
		}
		// Any mesh already on the child's MeshFilter is cleared and replaced by a fresh mesh that
		// this component owns and rewrites in Update.
		this.shadowObject = base.transform.FindChild("Shadow").gameObject;
		if (null != this.shadowObject.GetComponent<MeshFilter>().mesh)
		{
			this.shadowObject.GetComponent<MeshFilter>().mesh.Clear();
		}
		this.ShadowMesh = new Mesh();
		this.shadowObject.GetComponent<MeshFilter>().mesh = this.ShadowMesh;
		this.VertexList = new Vector3[FarmerShadow.MAX_NUM_VERTICES];
		this.UVList = new Vector2[FarmerShadow.MAX_NUM_VERTICES];
		this.NormalList = new Vector3[FarmerShadow.MAX_NUM_VERTICES];
		this.ColorList = new Color[FarmerShadow.MAX_NUM_VERTICES];
		for (int j = 0; j < FarmerShadow.MAX_NUM_VERTICES; j++)
		{
			this.NormalList[j] = Vector3.up;
		}
		for (int k = 0; k < FarmerShadow.MAX_NUM_VERTICES; k++)
		{
			this.ColorList[k] = Color.white;
		}
		// The y of 0.01 lifts every vertex slightly above the child's origin plane; later code
		// only changes x and z, so this height holds for all vertices.
		this.VertexList[0] = new Vector3(0f, 0.01f, 0f);
		for (int l = 0; l < FarmerShadow.NUM_RAYS; l++)
		{
			this.VertexList[l + 1] = new Vector3(this.FloatBuffer[4 * (FarmerShadow.CIRCLE_RAY_OFFSET + l) + 2] * this.raycastDistance, 0.01f, this.FloatBuffer[4 * (FarmerShadow.CIRCLE_RAY_OFFSET + l) + 3] * this.raycastDistance);
		}
		for (int m = FarmerShadow.NUM_RAYS + 1; m < FarmerShadow.MAX_NUM_VERTICES; m++)
		{
			this.VertexList[m] = new Vector3(0f, 0.01f, 0f);
		}
		// The UVs encode distance from the centre as a fraction of raycastDistance in both
		// components, 0 at the centre and 1 on the rim; GenerateTriangleList keeps this rule for
		// the vertices it places.
		this.UVList[0] = Vector2.zero;
		for (int n = 0; n < FarmerShadow.NUM_RAYS; n++)
		{
			this.UVList[n + 1] = Vector2.one;
		}
		for (int uvIndex = FarmerShadow.NUM_RAYS + 1; uvIndex < FarmerShadow.MAX_NUM_VERTICES; uvIndex++)
		{
			this.UVList[uvIndex] = Vector2.one;
		}
	}

	private void Start()
	{
		// For hunters, Update calculates the shadow at any camera distance and shows it up to a
		// larger distance.
		this.isHunter = (null != base.GetComponent<Hunter>());
	}

	/// <summary>
	/// Solves |P1 + t(P2 − P1)|² = SquaredRadius for a circle centred at the origin and returns how
	/// many roots fall on the segment (t from 0 to 1, widened by 0.001). The root from
	/// +√discriminant fills the first result pair, and a tangent touch counts once. Example:
	/// squared radius 25 and a segment from (−10, 3) to (10, 3) give a = 400, b = −400, c = 84 and
	/// discriminant 25600, so t = 0.7 and 0.3; the results are (4, 3) then (−4, 3), with a return
	/// of 2.
	/// </summary>
	private static int GetIntersectionsLineCircle(float SquaredRadius, float X1, float Y1, float X2, float Y2, out float ResultX1, out float ResultY1, out float ResultX2, out float ResultY2)
	{
		float dx = X2 - X1;
		float dy = Y2 - Y1;
		float quadA = dx * dx + dy * dy;
		float quadB = 2f * (X1 * dx + Y1 * dy);
		float quadC = X1 * X1 + Y1 * Y1 - SquaredRadius;
		float discriminant = quadB * quadB - 4f * quadA * quadC;
		int count = 0;
		ResultX1 = 0f;
		ResultY1 = 0f;
		ResultX2 = 0f;
		ResultY2 = 0f;
		if (discriminant >= 0f)
		{
			float sqrtDiscriminant = Mathf.Sqrt(discriminant);
			float t = (sqrtDiscriminant - quadB) / (2f * quadA);
			if (t >= -0.001f && t <= 1.001f)
			{
				ResultX1 = t * dx + X1;
				ResultY1 = t * dy + Y1;
				count++;
			}
			if (discriminant != 0f)
			{
				t = (-sqrtDiscriminant - quadB) / (2f * quadA);
				if (t >= -0.001f && t <= 1.001f)
				{
					// If the +√ root was off the segment, this root takes the first slot, so
					// results are always packed from the first pair.
					if (count == 0)
					{
						ResultX1 = t * dx + X1;
						ResultY1 = t * dy + Y1;
					}
					else
					{
						ResultX2 = t * dx + X1;
						ResultY2 = t * dy + Y1;
					}
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Uses the same quadratic as GetIntersectionsLineCircle but returns only the +√ root, without
	/// checking t. CalcConeAreas calls it from a corner inside the circle toward one outside; there
	/// that root is the exit point, with t between 0 and 1. It returns false with a zero point when
	/// the line misses the circle.
	/// </summary>
	private static bool GetIntersectionLineCircle(float SquaredRadius, float X1, float Y1, float X2, float Y2, out float ResultX, out float ResultY)
	{
		float dx = X2 - X1;
		float dy = Y2 - Y1;
		float quadA = dx * dx + dy * dy;
		float quadB = 2f * (X1 * dx + Y1 * dy);
		float quadC = X1 * X1 + Y1 * Y1 - SquaredRadius;
		float discriminant = quadB * quadB - 4f * quadA * quadC;
		if (discriminant < 0f)
		{
			ResultX = 0f;
			ResultY = 0f;
			return false;
		}
		float t = (Mathf.Sqrt(discriminant) - quadB) / (2f * quadA);
		ResultX = t * dx + X1;
		ResultY = t * dy + Y1;
		return true;
	}

	/// <summary>
	/// Writes both lines as a·x + b·y = c and intersects them by Cramer's rule; parallel lines give
	/// a determinant of 0 and return false. OnLineSegments tells whether the point also lies within
	/// both segments' bounding boxes, each widened by about 0.001. The signs of b (X1 − X2) and a
	/// (Y2 − Y1) tell which endpoint is the lower bound on each axis.
	/// </summary>
	private static bool GetIntersectionLines(float X1, float Y1, float X2, float Y2, float X3, float Y3, float X4, float Y4, out float ResultX, out float ResultY, out bool OnLineSegments)
	{
		float a1 = Y2 - Y1;
		float b1 = X1 - X2;
		float c1 = a1 * X1 + b1 * Y1;
		float a2 = Y4 - Y3;
		float b2 = X3 - X4;
		float c2 = a2 * X3 + b2 * Y3;
		float determinant = a1 * b2 - a2 * b1;
		if (determinant == 0f)
		{
			ResultX = 0f;
			ResultY = 0f;
			OnLineSegments = false;
			return false;
		}
		ResultX = (b2 * c1 - b1 * c2) / determinant;
		ResultY = (a1 * c2 - a2 * c1) / determinant;
		OnLineSegments = (((b1 < 0f) ? (ResultX - X1 >= -0.001f && ResultX < X2 + FarmerShadow.LINE_INTERSECTION_TOLERANCE) : (ResultX - X2 >= -0.001f && ResultX < X1 + FarmerShadow.LINE_INTERSECTION_TOLERANCE)) && ((a1 > 0f) ? (ResultY - Y1 >= -0.001f && ResultY < Y2 + FarmerShadow.LINE_INTERSECTION_TOLERANCE) : (ResultY - Y2 >= -0.001f && ResultY < Y1 + FarmerShadow.LINE_INTERSECTION_TOLERANCE)) && ((b2 < 0f) ? (ResultX - X3 >= -0.001f && ResultX < X4 + FarmerShadow.LINE_INTERSECTION_TOLERANCE) : (ResultX - X4 >= -0.001f && ResultX < X3 + FarmerShadow.LINE_INTERSECTION_TOLERANCE)) && ((a2 > 0f) ? (ResultY - Y3 >= -0.001f && ResultY < Y4 + FarmerShadow.LINE_INTERSECTION_TOLERANCE) : (ResultY - Y4 >= -0.001f && ResultY < Y3 + FarmerShadow.LINE_INTERSECTION_TOLERANCE)));
		return true;
	}

	/// <summary>
	/// Finds where the line through the origin in direction (RayX, RayY) meets the line through P3
	/// and P4. Substituting s·(RayX, RayY) into a·x + b·y = c gives s = c / (a·RayX + b·RayY); s is
	/// not clamped. Example: direction (1, 0) and the line through (2, −1) and (2, 1) give a = 2, b
	/// = 0, c = 4, s = 2 and the point (2, 0). It returns false when the direction is parallel to
	/// the line.
	/// </summary>
	private static bool GetIntersectionLineRay(float RayX, float RayY, float X3, float Y3, float X4, float Y4, out float ResultX, out float ResultY)
	{
		float lineA = Y4 - Y3;
		float lineB = X3 - X4;
		float lineC = lineA * X3 + lineB * Y3;
		float determinant = RayY * lineB + lineA * RayX;
		if (determinant == 0f)
		{
			ResultX = 0f;
			ResultY = 0f;
			return false;
		}
		ResultX = RayX * lineC / determinant;
		ResultY = RayY * lineC / determinant;
		return true;
	}

	/// <summary>
	/// Converts an x, z offset into degrees in [0, 360), measured from the −x direction: (−1, 0)
	/// gives 0, (0, 1) gives 90, (1, 0) gives 180 and (0, −1) gives 270. Span angles and the fixed
	/// rim ray angles share this scale, so they can be compared directly.
	/// </summary>
	private static float GetAngle(float x, float y)
	{
		return (3.14159274f - Mathf.Atan2(y, x)) * 57.29578f;
	}

	/// <summary>
	/// Turns each overlapping collider into one or two angular spans. Each span is an 8-float
	/// record at slot NumConeAreas: start angle, start squared distance, start x, start z, then the
	/// same four values for the end. Start and end are the box's points within the disc with the
	/// smallest and largest angle, and the segment between them is where the disc will stop. With
	/// an empty array, NumConeAreas is left unchanged.
	/// </summary>
	private void CalcConeAreas(Collider[] ColliderList)
	{
		if (ColliderList.Length == 0)
		{
			return;
		}
		float x = base.transform.position.x;
		float z = base.transform.position.z;
		float squaredRadius = this.raycastDistance * this.raycastDistance;
		this.NumConeAreas = 0;
		for (int i = 0; i < ColliderList.Length; i++)
		{
			// Each collider is read as a BoxCollider, and only its size and its GameObject's
			// transform are used, so the footprint is centred on that object's position.
			BoxCollider boxCollider = ColliderList[i] as BoxCollider;
			// A and B are the two adjacent corners on the footprint's local −x side, taken to
			// world space. The other two corners come from reflecting A and B through the object's
			// position. The order A, B, reflected A, reflected B walks around the rectangle, so
			// slots k and k+1 (mod 4) are always joined by an edge.
			Vector3 cornerA = new Vector3(-boxCollider.size.x / 2f, 0f, -boxCollider.size.z / 2f);
			Vector3 cornerB = new Vector3(-boxCollider.size.x / 2f, 0f, boxCollider.size.z / 2f);
			cornerA = boxCollider.gameObject.transform.TransformPoint(cornerA);
			cornerB = boxCollider.gameObject.transform.TransformPoint(cornerB);
			int outsideCount = 0;
			// Subtracting a corner from the mirrored position gives that corner reflected through
			// the object's position, already relative to this object: (2·cx − x) − ax = (2·cx −
			// ax) − x.
			float mirrorX = boxCollider.gameObject.transform.position.x * 2f - x;
			float mirrorZ = boxCollider.gameObject.transform.position.z * 2f - z;
			this.PossiblePoints[0] = cornerA.x - x;
			this.PossiblePoints[1] = cornerA.z - z;
			this.PossiblePoints[2] = cornerB.x - x;
			this.PossiblePoints[3] = cornerB.z - z;
			this.PossiblePoints[4] = mirrorX - cornerA.x;
			this.PossiblePoints[5] = mirrorZ - cornerA.z;
			this.PossiblePoints[6] = mirrorX - cornerB.x;
			this.PossiblePoints[7] = mirrorZ - cornerB.z;
			// Slots 0 to 3 hold the corners with their real squared distances. Slots 4 to 7 are
			// reserved for points where box edges cross the rim, so their squared distance is
			// exactly the squared radius, and they start unflagged.
			this.SquaredDistances[0] = this.PossiblePoints[0] * this.PossiblePoints[0] + this.PossiblePoints[1] * this.PossiblePoints[1];
			this.SquaredDistances[1] = this.PossiblePoints[2] * this.PossiblePoints[2] + this.PossiblePoints[3] * this.PossiblePoints[3];
			this.SquaredDistances[2] = this.PossiblePoints[4] * this.PossiblePoints[4] + this.PossiblePoints[5] * this.PossiblePoints[5];
			this.SquaredDistances[3] = this.PossiblePoints[6] * this.PossiblePoints[6] + this.PossiblePoints[7] * this.PossiblePoints[7];
			this.SquaredDistances[4] = squaredRadius;
			this.SquaredDistances[5] = squaredRadius;
			this.SquaredDistances[6] = squaredRadius;
			this.SquaredDistances[7] = squaredRadius;
			this.PossiblePointsFlag[0] = true;
			this.PossiblePointsFlag[1] = true;
			this.PossiblePointsFlag[2] = true;
			this.PossiblePointsFlag[3] = true;
			this.PossiblePointsFlag[4] = false;
			this.PossiblePointsFlag[5] = false;
			this.PossiblePointsFlag[6] = false;
			this.PossiblePointsFlag[7] = false;
			// Corners outside the disc are unflagged and counted; the count decides how the rim
			// crossings are found.
			for (int j = 0; j < 4; j++)
			{
				if (squaredRadius < this.SquaredDistances[j])
				{
					outsideCount++;
					this.PossiblePointsFlag[j] = false;
				}
			}
			// With at most one corner inside, the corners cannot bound the span, so all four edges
			// are intersected with the circle and the crossings are stored from slot 4 on. The
			// loop stops once slot 7 would be next, keeping up to four crossings.
			if (outsideCount >= 3)
			{
				int pointIndex = 4;
				for (int k = 0; k < 4; k++)
				{
					int startIndex = k;
					int endIndex = startIndex + 1;
					if (endIndex >= 4)
					{
						endIndex = 0;
					}
					int intersectionCount = FarmerShadow.GetIntersectionsLineCircle(squaredRadius, this.PossiblePoints[startIndex * 2], this.PossiblePoints[startIndex * 2 + 1], this.PossiblePoints[endIndex * 2], this.PossiblePoints[endIndex * 2 + 1], out this.PossiblePoints[pointIndex * 2], out this.PossiblePoints[pointIndex * 2 + 1], out this.PossiblePoints[(pointIndex + 1) * 2], out this.PossiblePoints[(pointIndex + 1) * 2 + 1]);
					for (int l = 0; l < intersectionCount; l++)
					{
						this.PossiblePointsFlag[pointIndex] = true;
						pointIndex++;
						if (pointIndex > 7)
						{
							break;
						}
					}
					if (pointIndex >= 7)
					{
						break;
					}
				}
				// The box is skipped unless this loop filled at least two crossing slots.
				if (pointIndex <= 5)
				{
					continue;
				}
			}
			else
			{
				// With two or more corners inside, each inside corner whose neighbour along an
				// edge is outside yields one exit point on the rim. At most two are stored, in
				// slots 4 and 5; with all four corners inside there are none.
				int pointIndex = 4;
				for (int m = 0; m < 4; m++)
				{
					if (this.PossiblePointsFlag[m])
					{
						int prevIndex = m - 1;
						int nextIndex = m + 1;
						if (prevIndex < 0)
						{
							prevIndex += 4;
						}
						if (nextIndex > 3)
						{
							nextIndex -= 4;
						}
						if (!this.PossiblePointsFlag[prevIndex])
						{
							this.PossiblePointsFlag[pointIndex] = FarmerShadow.GetIntersectionLineCircle(squaredRadius, this.PossiblePoints[m * 2], this.PossiblePoints[m * 2 + 1], this.PossiblePoints[prevIndex * 2], this.PossiblePoints[prevIndex * 2 + 1], out this.PossiblePoints[pointIndex * 2], out this.PossiblePoints[pointIndex * 2 + 1]);
							if (this.PossiblePointsFlag[pointIndex])
							{
								pointIndex++;
								if (pointIndex > 5)
								{
									break;
								}
							}
						}
						if (!this.PossiblePointsFlag[nextIndex])
						{
							this.PossiblePointsFlag[pointIndex] = FarmerShadow.GetIntersectionLineCircle(squaredRadius, this.PossiblePoints[m * 2], this.PossiblePoints[m * 2 + 1], this.PossiblePoints[nextIndex * 2], this.PossiblePoints[nextIndex * 2 + 1], out this.PossiblePoints[pointIndex * 2], out this.PossiblePoints[pointIndex * 2 + 1]);
							if (this.PossiblePointsFlag[pointIndex])
							{
								pointIndex++;
								if (pointIndex > 5)
								{
									break;
								}
							}
						}
					}
				}
			}
			// The flagged points with the smallest and largest angle become the span's start and
			// end.
			float maxAngle = 0f;
			float minAngle = 360f;
			int maxIndex = 0;
			int minIndex = 0;
			for (int n = 0; n < 8; n++)
			{
				if (this.PossiblePointsFlag[n])
				{
					this.Angles[n] = FarmerShadow.GetAngle(this.PossiblePoints[n * 2], this.PossiblePoints[n * 2 + 1]);
					if (this.Angles[n] > maxAngle)
					{
						maxAngle = this.Angles[n];
						maxIndex = n;
					}
					if (this.Angles[n] < minAngle)
					{
						minAngle = this.Angles[n];
						minIndex = n;
					}
				}
			}
			// A spread over 180 degrees means the box straddles angle 0, where angles jump from
			// near 360 to near 0. Angles above 180 are shifted down by 360 to find the true
			// extremes, and the span is split where the min–max segment crosses z = 0. Example:
			// points at 350 and 10 degrees give one span from 350 to 360 and one from 0 to 10,
			// both meeting at (axisX, 0).
			if (maxAngle - minAngle > 180f)
			{
				maxAngle = -180f;
				minAngle = 180f;
				maxIndex = 0;
				minIndex = 0;
				for (int p = 0; p < 8; p++)
				{
					if (this.PossiblePointsFlag[p])
					{
						float angle = (this.Angles[p] > 180f) ? (this.Angles[p] - 360f) : this.Angles[p];
						if (angle > maxAngle)
						{
							maxAngle = angle;
							maxIndex = p;
						}
						if (angle < minAngle)
						{
							minAngle = angle;
							minIndex = p;
						}
					}
				}
				// Equal z at both extremes would make the division below zero, so such a box adds
				// no record.
				if (this.PossiblePoints[minIndex * 2 + 1] != this.PossiblePoints[maxIndex * 2 + 1])
				{
					// axisX is where the line through the extreme points meets z = 0: x = (x1·z2 −
					// x2·z1) / (z2 − z1), with point 1 the minimum and point 2 the maximum.
					float axisX = (this.PossiblePoints[minIndex * 2] * this.PossiblePoints[maxIndex * 2 + 1] - this.PossiblePoints[maxIndex * 2] * this.PossiblePoints[minIndex * 2 + 1]) / (this.PossiblePoints[maxIndex * 2 + 1] - this.PossiblePoints[minIndex * 2 + 1]);
					// Each half is kept only if wider than ANGLE_IGNORE_VALUE. Angles[minIndex]
					// still holds the unshifted value, so 360 minus it is that half's width.
					if (360f - this.Angles[minIndex] > FarmerShadow.ANGLE_IGNORE_VALUE)
					{
						this.FloatBuffer[8 * this.NumConeAreas] = this.Angles[minIndex];
						this.FloatBuffer[8 * this.NumConeAreas + 1] = this.SquaredDistances[minIndex];
						this.FloatBuffer[8 * this.NumConeAreas + 2] = this.PossiblePoints[minIndex * 2];
						this.FloatBuffer[8 * this.NumConeAreas + 3] = this.PossiblePoints[minIndex * 2 + 1];
						this.FloatBuffer[8 * this.NumConeAreas + 4] = 360f;
						this.FloatBuffer[8 * this.NumConeAreas + 5] = axisX * axisX;
						this.FloatBuffer[8 * this.NumConeAreas + 6] = axisX;
						this.FloatBuffer[8 * this.NumConeAreas + 7] = 0f;
						this.NumConeAreas++;
						// A full buffer after the first half ends the whole collider loop, so the
						// second half is never written past MAX_CONE_AREAS.
						if (this.NumConeAreas >= FarmerShadow.MAX_CONE_AREAS)
						{
							break;
						}
					}
					if (this.Angles[maxIndex] > FarmerShadow.ANGLE_IGNORE_VALUE)
					{
						this.FloatBuffer[8 * this.NumConeAreas] = 0f;
						this.FloatBuffer[8 * this.NumConeAreas + 1] = axisX * axisX;
						this.FloatBuffer[8 * this.NumConeAreas + 2] = axisX;
						this.FloatBuffer[8 * this.NumConeAreas + 3] = 0f;
						this.FloatBuffer[8 * this.NumConeAreas + 4] = this.Angles[maxIndex];
						this.FloatBuffer[8 * this.NumConeAreas + 5] = this.SquaredDistances[maxIndex];
						this.FloatBuffer[8 * this.NumConeAreas + 6] = this.PossiblePoints[maxIndex * 2];
						this.FloatBuffer[8 * this.NumConeAreas + 7] = this.PossiblePoints[maxIndex * 2 + 1];
						this.NumConeAreas++;
					}
				}
			}
			else if (this.Angles[maxIndex] - this.Angles[minIndex] >= FarmerShadow.ANGLE_IGNORE_VALUE)
			{
				// Without a wrap, the span is one record from the minimum point to the maximum
				// point, and it is kept only if at least ANGLE_IGNORE_VALUE wide.
				this.FloatBuffer[8 * this.NumConeAreas] = this.Angles[minIndex];
				this.FloatBuffer[8 * this.NumConeAreas + 1] = this.SquaredDistances[minIndex];
				this.FloatBuffer[8 * this.NumConeAreas + 2] = this.PossiblePoints[minIndex * 2];
				this.FloatBuffer[8 * this.NumConeAreas + 3] = this.PossiblePoints[minIndex * 2 + 1];
				this.FloatBuffer[8 * this.NumConeAreas + 4] = this.Angles[maxIndex];
				this.FloatBuffer[8 * this.NumConeAreas + 5] = this.SquaredDistances[maxIndex];
				this.FloatBuffer[8 * this.NumConeAreas + 6] = this.PossiblePoints[maxIndex * 2];
				this.FloatBuffer[8 * this.NumConeAreas + 7] = this.PossiblePoints[maxIndex * 2 + 1];
				this.NumConeAreas++;
			}
			// Record slots past MAX_CONE_AREAS would run into the fixed rim rays in FloatBuffer,
			// so no further colliders are read.
			if (this.NumConeAreas >= FarmerShadow.MAX_CONE_AREAS)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Orders the live entries of SortedAreaIndices by each record's start angle. With ResetIndices
	/// the list is rebuilt as 0 to NumConeAreas − 1. Otherwise −1 entries are first filled from the
	/// tail and NumConeAreas shrinks; for example, [2, −1, 5, −1] with NumConeAreas 4 becomes [2,
	/// 5] with NumConeAreas 2. The cocktail shaker sort swaps only on strict inequality, so spans
	/// with equal start angles keep their order, and it stops after a round without a swap.
	/// </summary>
	private void SortConeAreas(bool ResetIndices)
	{
		if (ResetIndices)
		{
			for (int i = 0; i < this.NumConeAreas; i++)
			{
				this.SortedAreaIndices[i] = i;
			}
		}
		else
		{
			for (int j = 0; j < this.NumConeAreas; j++)
			{
				if (this.SortedAreaIndices[j] < 0)
				{
					while (this.NumConeAreas - 1 >= j)
					{
						if (this.SortedAreaIndices[this.NumConeAreas - 1] < 0)
						{
							this.NumConeAreas--;
						}
						else
						{
							this.SortedAreaIndices[j] = this.SortedAreaIndices[this.NumConeAreas - 1];
							this.NumConeAreas--;
							break;
						}
					}
				}
			}
		}
		for (int k = this.NumConeAreas - 1; k > 0; k--)
		{
			bool swapped = false;
			for (int l = k; l > 0; l--)
			{
				if (this.FloatBuffer[8 * this.SortedAreaIndices[l]] < this.FloatBuffer[8 * this.SortedAreaIndices[l - 1]])
				{
					int temp = this.SortedAreaIndices[l];
					this.SortedAreaIndices[l] = this.SortedAreaIndices[l - 1];
					this.SortedAreaIndices[l - 1] = temp;
					swapped = true;
				}
			}
			for (int m = 0; m < k; m++)
			{
				if (this.FloatBuffer[8 * this.SortedAreaIndices[m]] > this.FloatBuffer[8 * this.SortedAreaIndices[m + 1]])
				{
					int temp = this.SortedAreaIndices[m];
					this.SortedAreaIndices[m] = this.SortedAreaIndices[m + 1];
					this.SortedAreaIndices[m + 1] = temp;
					swapped = true;
				}
			}
			if (!swapped)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Makes the sorted spans non-overlapping in at most MAX_LOOP_NUM passes, so that in each
	/// direction only the nearer boundary remains. A pass checks each live span against the later
	/// spans that start before it ends. Each such pair is trimmed to a crossing point or to a
	/// projected angle; a wholly hidden span gets index −1, and leftover pieces are appended as new
	/// records. A pass with no overlapping pair ends the loop. Otherwise the new records join
	/// SortedAreaIndices, and SortConeAreas(false) compacts and re-sorts them for the next pass.
	/// </summary>
	private void ResolveIntersectedAreas()
	{
		int addedAreas = 0;
		bool resolved = true;
		// Removed areas free no buffer slot, so after a pass the live indices can point past
		// NumConeAreas; appended areas are written after the highest slot used so far.
		int usedAreas = this.NumConeAreas;
		this.currentLoopNum = 0;
		while (this.currentLoopNum < FarmerShadow.MAX_LOOP_NUM)
		{
			this.currentLoopNum++;
			addedAreas = usedAreas - this.NumConeAreas;
			resolved = true;
			for (int i = 0; i < this.NumConeAreas - 1; i++)
			{
				int areaIndex = this.SortedAreaIndices[i];
				// An index of −1 marks a span removed earlier in this pass.
				if (areaIndex < 0)
				{
					continue;
				}
				// These values are read once per span, so the comparisons below keep using them
				// even after this span's record is rewritten.
				float startAngle = this.FloatBuffer[8 * areaIndex];
				float startSqDist = this.FloatBuffer[8 * areaIndex + 1];
				float startX = this.FloatBuffer[8 * areaIndex + 2];
				float startY = this.FloatBuffer[8 * areaIndex + 3];
				float endAngle = this.FloatBuffer[8 * areaIndex + 4];
				float endSqDist = this.FloatBuffer[8 * areaIndex + 5];
				float endX = this.FloatBuffer[8 * areaIndex + 6];
				float endY = this.FloatBuffer[8 * areaIndex + 7];
				float hitX = 0f;
				float hitY = 0f;
				bool onSegments = false;
				for (int j = i + 1; j < this.NumConeAreas; j++)
				{
					int otherIndex = this.SortedAreaIndices[j];
					if (otherIndex < 0)
					{
						continue;
					}
					float otherStartAngle = this.FloatBuffer[8 * otherIndex];
					float otherEndAngle = this.FloatBuffer[8 * otherIndex + 4];
					// Spans are sorted by start, so the first one starting at or after this span's
					// end ends the search.
					if (otherStartAngle >= endAngle)
					{
						break;
					}
					resolved = false;
					float otherStartSqDist = this.FloatBuffer[8 * otherIndex + 1];
					float otherStartX = this.FloatBuffer[8 * otherIndex + 2];
					float otherStartY = this.FloatBuffer[8 * otherIndex + 3];
					float otherEndSqDist = this.FloatBuffer[8 * otherIndex + 5];
					float otherEndX = this.FloatBuffer[8 * otherIndex + 6];
					float otherEndY = this.FloatBuffer[8 * otherIndex + 7];
					// The other span starts inside this one and ends beyond it. If the segments
					// cross, both are trimmed to the crossing point. Otherwise the other's start
					// direction is projected onto this segment: where this segment lies farther,
					// this span ends at the other's start angle; if not, the other span starts at
					// this span's end angle, on its own segment.
					if (otherEndAngle > endAngle && startAngle != otherStartAngle)
					{
						FarmerShadow.GetIntersectionLines(startX, startY, endX, endY, otherStartX, otherStartY, otherEndX, otherEndY, out hitX, out hitY, out onSegments);
						if (onSegments)
						{
							float hitAngle = FarmerShadow.GetAngle(hitX, hitY);
							float hitSqDist = hitX * hitX + hitY * hitY;
							this.FloatBuffer[8 * areaIndex + 4] = hitAngle;
							this.FloatBuffer[8 * areaIndex + 5] = hitSqDist;
							this.FloatBuffer[8 * areaIndex + 6] = hitX;
							this.FloatBuffer[8 * areaIndex + 7] = hitY;
							this.FloatBuffer[8 * otherIndex] = hitAngle;
							this.FloatBuffer[8 * otherIndex + 1] = hitSqDist;
							this.FloatBuffer[8 * otherIndex + 2] = hitX;
							this.FloatBuffer[8 * otherIndex + 3] = hitY;
						}
						else
						{
							FarmerShadow.GetIntersectionLineRay(otherStartX, otherStartY, startX, startY, endX, endY, out hitX, out hitY);
							float hitSqDist = hitX * hitX + hitY * hitY;
							if (hitSqDist > otherStartSqDist)
							{
								this.FloatBuffer[8 * areaIndex + 4] = otherStartAngle;
								this.FloatBuffer[8 * areaIndex + 5] = hitSqDist;
								this.FloatBuffer[8 * areaIndex + 6] = hitX;
								this.FloatBuffer[8 * areaIndex + 7] = hitY;
							}
							else
							{
								FarmerShadow.GetIntersectionLineRay(endX, endY, otherStartX, otherStartY, otherEndX, otherEndY, out hitX, out hitY);
								hitSqDist = hitX * hitX + hitY * hitY;
								this.FloatBuffer[8 * otherIndex] = endAngle;
								this.FloatBuffer[8 * otherIndex + 1] = hitSqDist;
								this.FloatBuffer[8 * otherIndex + 2] = hitX;
								this.FloatBuffer[8 * otherIndex + 3] = hitY;
							}
						}
					}
					else
					{
						// The other span ends within this one, or both start at the same angle.
						// Its start and end directions are projected onto this span's segment,
						// with equal angles reusing this span's own points. The squared distances
						// then decide which boundary is nearer at each end.
						float projStartX = startX;
						float projStartY = startY;
						float projEndX = endX;
						float projEndY = endY;
						float projStartSqDist = startSqDist;
						float projEndSqDist = endSqDist;
						if (otherStartAngle != startAngle)
						{
							FarmerShadow.GetIntersectionLineRay(otherStartX, otherStartY, startX, startY, endX, endY, out projStartX, out projStartY);
							projStartSqDist = projStartX * projStartX + projStartY * projStartY;
						}
						if (otherEndAngle != endAngle)
						{
							FarmerShadow.GetIntersectionLineRay(otherEndX, otherEndY, startX, startY, endX, endY, out projEndX, out projEndY);
							projEndSqDist = projEndX * projEndX + projEndY * projEndY;
						}
						// This span is nearer at both ends, so the other is hidden and dropped.
						if (projStartSqDist <= otherStartSqDist && projEndSqDist <= otherEndSqDist)
						{
							this.SortedAreaIndices[j] = -1;
						}
						else if (projStartSqDist > otherStartSqDist && projEndSqDist > otherEndSqDist)
						{
							// The other span is nearer at both ends. This span is cut to end where
							// the other starts, and the remainder after the other's end becomes a
							// new record at slot NumConeAreas + addedAreas. When both start
							// together, this span takes the other's record and the other becomes
							// the remainder; if they also end together, this span is dropped. When
							// the buffer is full and the starts differ, the other span is dropped
							// instead.
							bool sameStart = startAngle == otherStartAngle && otherEndAngle <= endAngle;
							if (!sameStart && this.NumConeAreas + addedAreas >= FarmerShadow.MAX_CONE_AREAS)
							{
								this.SortedAreaIndices[j] = -1;
							}
							else
							{
								if (!sameStart)
								{
									this.FloatBuffer[8 * areaIndex + 4] = otherStartAngle;
									this.FloatBuffer[8 * areaIndex + 5] = projStartSqDist;
									this.FloatBuffer[8 * areaIndex + 6] = projStartX;
									this.FloatBuffer[8 * areaIndex + 7] = projStartY;
								}
								if (otherEndAngle != endAngle)
								{
									if (sameStart)
									{
										sameStart = false;
										this.FloatBuffer[8 * areaIndex] = otherStartAngle;
										this.FloatBuffer[8 * areaIndex + 1] = otherStartSqDist;
										this.FloatBuffer[8 * areaIndex + 2] = otherStartX;
										this.FloatBuffer[8 * areaIndex + 3] = otherStartY;
										this.FloatBuffer[8 * areaIndex + 4] = otherEndAngle;
										this.FloatBuffer[8 * areaIndex + 5] = otherEndSqDist;
										this.FloatBuffer[8 * areaIndex + 6] = otherEndX;
										this.FloatBuffer[8 * areaIndex + 7] = otherEndY;
										this.FloatBuffer[8 * otherIndex] = otherEndAngle;
										this.FloatBuffer[8 * otherIndex + 1] = projEndSqDist;
										this.FloatBuffer[8 * otherIndex + 2] = projEndX;
										this.FloatBuffer[8 * otherIndex + 3] = projEndY;
										this.FloatBuffer[8 * otherIndex + 4] = endAngle;
										this.FloatBuffer[8 * otherIndex + 5] = endSqDist;
										this.FloatBuffer[8 * otherIndex + 6] = endX;
										this.FloatBuffer[8 * otherIndex + 7] = endY;
									}
									else
									{
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas)] = otherEndAngle;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 1] = projEndSqDist;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 2] = projEndX;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 3] = projEndY;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 4] = endAngle;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 5] = endSqDist;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 6] = endX;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 7] = endY;
										addedAreas++;
									}
								}
								if (sameStart)
								{
									this.SortedAreaIndices[i] = -1;
									break;
								}
							}
						}
						else
						{
							// The boundaries cross inside the other span, so the nearer one
							// changes at the crossing. Both spans are first trimmed there, and the
							// other span takes this span's remainder up to its end. The piece
							// where the other segment is nearer is then restored, at its start or
							// at its end, either as a new record or by reusing a span whose angle
							// coincides.
							FarmerShadow.GetIntersectionLines(startX, startY, endX, endY, otherStartX, otherStartY, otherEndX, otherEndY, out hitX, out hitY, out onSegments);
							// A crossing that falls off the segments drops the other span.
							if (!onSegments)
							{
								this.SortedAreaIndices[j] = -1;
							}
							else
							{
								float hitAngle = FarmerShadow.GetAngle(hitX, hitY);
								float hitSqDist = hitX * hitX + hitY * hitY;
								this.FloatBuffer[8 * areaIndex + 4] = hitAngle;
								this.FloatBuffer[8 * areaIndex + 5] = hitSqDist;
								this.FloatBuffer[8 * areaIndex + 6] = hitX;
								this.FloatBuffer[8 * areaIndex + 7] = hitY;
								this.FloatBuffer[8 * otherIndex] = hitAngle;
								this.FloatBuffer[8 * otherIndex + 1] = hitSqDist;
								this.FloatBuffer[8 * otherIndex + 2] = hitX;
								this.FloatBuffer[8 * otherIndex + 3] = hitY;
								this.FloatBuffer[8 * otherIndex + 4] = endAngle;
								this.FloatBuffer[8 * otherIndex + 5] = endSqDist;
								this.FloatBuffer[8 * otherIndex + 6] = endX;
								this.FloatBuffer[8 * otherIndex + 7] = endY;
								if (projStartSqDist > otherStartSqDist)
								{
									bool sameStart = startAngle == otherStartAngle;
									if (!sameStart && this.NumConeAreas + addedAreas >= FarmerShadow.MAX_CONE_AREAS)
									{
										// With the buffer full the split is skipped, leaving the
										// trims written above.
										continue;
									}
									if (!sameStart)
									{
										this.FloatBuffer[8 * areaIndex + 4] = otherStartAngle;
										this.FloatBuffer[8 * areaIndex + 5] = projStartSqDist;
										this.FloatBuffer[8 * areaIndex + 6] = projStartX;
										this.FloatBuffer[8 * areaIndex + 7] = projStartY;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas)] = otherStartAngle;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 1] = otherStartSqDist;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 2] = otherStartX;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 3] = otherStartY;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 4] = hitAngle;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 5] = hitSqDist;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 6] = hitX;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 7] = hitY;
										addedAreas++;
									}
									else
									{
										this.FloatBuffer[8 * areaIndex] = otherStartAngle;
										this.FloatBuffer[8 * areaIndex + 1] = otherStartSqDist;
										this.FloatBuffer[8 * areaIndex + 2] = otherStartX;
										this.FloatBuffer[8 * areaIndex + 3] = otherStartY;
									}
								}
								else
								{
									bool sameEnd = endAngle == otherEndAngle;
									if (!sameEnd && this.NumConeAreas + addedAreas >= FarmerShadow.MAX_CONE_AREAS)
									{
										continue;
									}
									if (!sameEnd)
									{
										this.FloatBuffer[8 * otherIndex + 4] = otherEndAngle;
										this.FloatBuffer[8 * otherIndex + 5] = otherEndSqDist;
										this.FloatBuffer[8 * otherIndex + 6] = otherEndX;
										this.FloatBuffer[8 * otherIndex + 7] = otherEndY;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas)] = otherEndAngle;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 1] = projEndSqDist;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 2] = projEndX;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 3] = projEndY;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 4] = endAngle;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 5] = endSqDist;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 6] = endX;
										this.FloatBuffer[8 * (this.NumConeAreas + addedAreas) + 7] = endY;
										addedAreas++;
									}
									else
									{
										this.FloatBuffer[8 * otherIndex + 4] = otherEndAngle;
										this.FloatBuffer[8 * otherIndex + 5] = otherEndSqDist;
										this.FloatBuffer[8 * otherIndex + 6] = otherEndX;
										this.FloatBuffer[8 * otherIndex + 7] = otherEndY;
									}
								}
							}
						}
					}
				}
			}
			// No overlapping pair in this pass means the spans are final.
			if (resolved)
			{
				break;
			}
			// Records appended in this pass sit in slots from usedAreas on. Their indices go after
			// the live list, and SortConeAreas then removes the −1 entries. Example: with 5 spans,
			// one dropped and one added at slot 5, the list grows to 6 entries, compaction brings
			// it back to 5, and the next new record goes to slot 6.
			int newAreas = this.NumConeAreas + addedAreas - usedAreas;
			for (int k = 0; k < newAreas; k++)
			{
				this.SortedAreaIndices[this.NumConeAreas + k] = usedAreas + k;
			}
			this.NumConeAreas += newAreas;
			usedAreas += newAreas;
			this.SortConeAreas(false);
		}
	}

	/// <summary>
	/// Merges two sorted lists into FinalRayIndices by angle: the span boundary rays and the 18 rim
	/// rays. Span record k's start is ray 2k and its end is ray 2k + 1, because the 4-float ray
	/// slot 2k begins at float 8k. The span rays are in angle order only once the spans no longer
	/// overlap. On equal angles the span ray goes first, and once either list runs out, the rest of
	/// the other is copied.
	/// </summary>
	private void MergeRays()
	{
		int areaRayPos = 0;
		int circleRayPos = 0;
		int areaRayCount = this.NumConeAreas * 2;
		int circleRayCount = FarmerShadow.NUM_RAYS;
		for (int i = 0; i < this.NumConeAreas; i++)
		{
			this.SortedRayIndices[2 * i] = this.SortedAreaIndices[i] * 2;
			this.SortedRayIndices[2 * i + 1] = this.SortedAreaIndices[i] * 2 + 1;
		}
		for (int j = 0; j < areaRayCount + circleRayCount; j++)
		{
			if (areaRayPos >= areaRayCount)
			{
				for (int k = 0; k < circleRayCount - circleRayPos; k++)
				{
					this.FinalRayIndices[j + k] = circleRayPos + FarmerShadow.CIRCLE_RAY_OFFSET + k;
				}
				return;
			}
			if (circleRayPos >= circleRayCount)
			{
				for (int l = 0; l < areaRayCount - areaRayPos; l++)
				{
					this.FinalRayIndices[j + l] = this.SortedRayIndices[areaRayPos + l];
				}
				return;
			}
			int rayIndex = this.SortedRayIndices[areaRayPos];
			if (this.FloatBuffer[4 * rayIndex] <= this.FloatBuffer[4 * (circleRayPos + FarmerShadow.CIRCLE_RAY_OFFSET)])
			{
				this.FinalRayIndices[j] = rayIndex;
				areaRayPos++;
			}
			else
			{
				this.FinalRayIndices[j] = circleRayPos + FarmerShadow.CIRCLE_RAY_OFFSET;
				circleRayPos++;
			}
		}
	}

	/// <summary>
	/// Walks FinalRayIndices and writes vertex-index pairs, which Update turns into triangles (0,
	/// a, b). Outside a span, each rim vertex is written twice, closing one triangle and opening
	/// the next. A span start writes the rim point at its angle and then its boundary point. A span
	/// end writes its boundary point, closing the triangle cut by the segment, and then the rim
	/// point at its angle. Rim rays inside a span are skipped. The return value is the number of
	/// entries written.
	/// </summary>
	private int GenerateTriangleList()
	{
		int rayCount = this.NumConeAreas * 2 + FarmerShadow.NUM_RAYS;
		bool insideArea = false;
		int bufferCount = 0;
		int vertexIndex = FarmerShadow.NUM_RAYS + 1;
		int firstRay = this.FinalRayIndices[0];
		// The first ray can be a span ray only when its angle is 0, since rim ray 0 is at angle 0
		// and ties favour span rays; that span starts on the seam and needs no rim piece before
		// it.
		bool firstIsAreaRay = firstRay < FarmerShadow.CIRCLE_RAY_OFFSET;
		if (!firstIsAreaRay)
		{
			// Rim ray i maps to mesh vertex i + 1, because vertex 0 is the centre.
			int circleVertex = firstRay - FarmerShadow.CIRCLE_RAY_OFFSET + 1;
			this.FinalTriangleListBuffer[bufferCount] = circleVertex;
			bufferCount++;
			insideArea = false;
		}
		else
		{
			this.VertexList[vertexIndex].x = this.FloatBuffer[4 * firstRay + 2];
			this.VertexList[vertexIndex].z = this.FloatBuffer[4 * firstRay + 3];
			float uv = Mathf.Sqrt(this.FloatBuffer[4 * firstRay + 1]) / this.raycastDistance;
			this.UVList[vertexIndex].x = uv;
			this.UVList[vertexIndex].y = uv;
			this.FinalTriangleListBuffer[bufferCount] = vertexIndex;
			vertexIndex++;
			bufferCount++;
			insideArea = true;
		}
		// Example: rim rays at 0 and 20, a span from 30 to 50, then the rim ray at 60 give the
		// entries 1, 2, 2, rim30, start, end, rim50, 4, 4. These pair into the triangles (0,1,2),
		// (0,2,rim30), (0,start,end) and (0,rim50,4).
		for (int i = 1; i < rayCount - 1; i++)
		{
			int rayIndex = this.FinalRayIndices[i];
			bool isAreaRay = rayIndex < FarmerShadow.CIRCLE_RAY_OFFSET;
			if (insideArea)
			{
				if (isAreaRay)
				{
					this.VertexList[vertexIndex].x = this.FloatBuffer[4 * rayIndex + 2];
					this.VertexList[vertexIndex].z = this.FloatBuffer[4 * rayIndex + 3];
					float distance = Mathf.Sqrt(this.FloatBuffer[4 * rayIndex + 1]);
					float ratio = distance / this.raycastDistance;
					this.UVList[vertexIndex].x = ratio;
					this.UVList[vertexIndex].y = ratio;
					this.FinalTriangleListBuffer[bufferCount] = vertexIndex;
					vertexIndex++;
					bufferCount++;
					insideArea = false;
					// A following span ray at exactly the same angle starts an adjacent span with
					// no rim gap, so its start point is written at once and that ray is consumed
					// here.
					int nextRay = this.FinalRayIndices[i + 1];
					if (nextRay < FarmerShadow.CIRCLE_RAY_OFFSET)
					{
						float angle = this.FloatBuffer[4 * rayIndex];
						float nextAngle = this.FloatBuffer[4 * nextRay];
						if (nextAngle == angle)
						{
							this.VertexList[vertexIndex].x = this.FloatBuffer[4 * nextRay + 2];
							this.VertexList[vertexIndex].z = this.FloatBuffer[4 * nextRay + 3];
							ratio = Mathf.Sqrt(this.FloatBuffer[4 * nextRay + 1]) / this.raycastDistance;
							this.UVList[vertexIndex].x = ratio;
							this.UVList[vertexIndex].y = ratio;
							this.FinalTriangleListBuffer[bufferCount] = vertexIndex;
							vertexIndex++;
							bufferCount++;
							insideArea = true;
							i++;
						}
						else
						{
							// Dividing by ratio (distance over raycastDistance) pushes the end
							// point out to the rim along the same direction; with UV 1 it opens
							// the rim triangle that the next rim vertex closes.
							this.VertexList[vertexIndex].x = this.FloatBuffer[4 * rayIndex + 2] / ratio;
							this.VertexList[vertexIndex].z = this.FloatBuffer[4 * rayIndex + 3] / ratio;
							this.UVList[vertexIndex].x = 1f;
							this.UVList[vertexIndex].y = 1f;
							this.FinalTriangleListBuffer[bufferCount] = vertexIndex;
							vertexIndex++;
							bufferCount++;
						}
					}
					else
					{
						this.VertexList[vertexIndex].x = this.FloatBuffer[4 * rayIndex + 2] / ratio;
						this.VertexList[vertexIndex].z = this.FloatBuffer[4 * rayIndex + 3] / ratio;
						this.UVList[vertexIndex].x = 1f;
						this.UVList[vertexIndex].y = 1f;
						this.FinalTriangleListBuffer[bufferCount] = vertexIndex;
						vertexIndex++;
						bufferCount++;
					}
				}
			}
			else if (!isAreaRay)
			{
				int circleVertex = rayIndex - FarmerShadow.CIRCLE_RAY_OFFSET + 1;
				this.FinalTriangleListBuffer[bufferCount] = circleVertex;
				bufferCount++;
				this.FinalTriangleListBuffer[bufferCount] = circleVertex;
				bufferCount++;
			}
			else
			{
				// On entering a span from outside, scale pushes the start point out to the rim,
				// closing the pending rim triangle, and the start point itself opens the span's
				// triangle. Its UV, 1/scale, equals distance over raycastDistance.
				float scale = this.raycastDistance / Mathf.Sqrt(this.FloatBuffer[4 * rayIndex + 1]);
				this.VertexList[vertexIndex].x = this.FloatBuffer[4 * rayIndex + 2] * scale;
				this.VertexList[vertexIndex].z = this.FloatBuffer[4 * rayIndex + 3] * scale;
				this.UVList[vertexIndex].x = 1f;
				this.UVList[vertexIndex].y = 1f;
				this.FinalTriangleListBuffer[bufferCount] = vertexIndex;
				vertexIndex++;
				bufferCount++;
				this.VertexList[vertexIndex].x = this.FloatBuffer[4 * rayIndex + 2];
				this.VertexList[vertexIndex].z = this.FloatBuffer[4 * rayIndex + 3];
				this.UVList[vertexIndex].x = 1f / scale;
				this.UVList[vertexIndex].y = 1f / scale;
				this.FinalTriangleListBuffer[bufferCount] = vertexIndex;
				vertexIndex++;
				bufferCount++;
				insideArea = true;
			}
		}
		// The last ray closes the ring back to rim vertex 1 at angle 0.
		int lastRay = this.FinalRayIndices[rayCount - 1];
		if (insideArea)
		{
			this.VertexList[vertexIndex].x = this.FloatBuffer[4 * lastRay + 2];
			this.VertexList[vertexIndex].z = this.FloatBuffer[4 * lastRay + 3];
			float distance = Mathf.Sqrt(this.FloatBuffer[4 * lastRay + 1]);
			float ratio = distance / this.raycastDistance;
			this.UVList[vertexIndex].x = ratio;
			this.UVList[vertexIndex].y = ratio;
			this.FinalTriangleListBuffer[bufferCount] = vertexIndex;
			vertexIndex++;
			bufferCount++;
			// The last ray lies at or beyond rim ray 17 (340 degrees), so an end point with z
			// exactly 0 sits on the angle-0 seam, like the 360-degree end from the wrap split in
			// CalcConeAreas. The ring is then already closed, and nothing more is added.
			if (this.FloatBuffer[4 * lastRay + 3] != 0f)
			{
				this.VertexList[vertexIndex].x = this.FloatBuffer[4 * lastRay + 2] / ratio;
				this.VertexList[vertexIndex].z = this.FloatBuffer[4 * lastRay + 3] / ratio;
				this.UVList[vertexIndex].x = 1f;
				this.UVList[vertexIndex].y = 1f;
				this.FinalTriangleListBuffer[bufferCount] = vertexIndex;
				vertexIndex++;
				bufferCount++;
				this.FinalTriangleListBuffer[bufferCount] = 1;
				bufferCount++;
			}
		}
		else
		{
			int circleVertex = lastRay - FarmerShadow.CIRCLE_RAY_OFFSET + 1;
			// Only a rim ray yields a vertex number above 0 here; span rays, whose indices are
			// below CIRCLE_RAY_OFFSET, give 0 or less.
			if (circleVertex > 0)
			{
				this.FinalTriangleListBuffer[bufferCount] = circleVertex;
				bufferCount++;
				this.FinalTriangleListBuffer[bufferCount] = circleVertex;
				bufferCount++;
			}
			this.FinalTriangleListBuffer[bufferCount] = 1;
			bufferCount++;
		}
		return bufferCount;
	}

	private void Update()
	{
		if (BaseBuildDifferenceService.DisableSomeVfx)
		{
			base.enabled = false;
			return;
		}
		bool active = false;
		bool shouldCalculate = false;
		// The pipeline reruns only when the local position changed or on every 30th frame. The
		// child's rotation is still reset every frame, because the mesh is built from world-axis x
		// and z offsets and must not turn with the object.
		if (this.currentPosition == base.transform.localPosition && Time.frameCount % 30 != 0)
		{
			this.shadowObject.transform.rotation = Quaternion.identity;
			return;
		}
		this.currentPosition = base.transform.localPosition;
		Vector3 toCamera = GameService.MainCamera.getPointToLookAt() - base.transform.position;
		// The squared horizontal distance to the camera's look-at point is tested against 225, 400
		// and 625, the squares of DistanceForCalculateShadow, DistanceForDisplayShadow and
		// DistanceDisplayHunterShadow.
		float sqDistance = toCamera.x * toCamera.x + toCamera.z * toCamera.z;
		if (sqDistance < 225f || this.isHunter)
		{
			shouldCalculate = true;
		}
		if (sqDistance < 400f || (this.isHunter && sqDistance < 625f))
		{
			active = true;
		}
		if (!active)
		{
			this.shadowObject.renderer.enabled = false;
			return;
		}
		this.shadowObject.renderer.enabled = true;
		// Only colliders on the layers in this mask cut the disc.
		int layerMask = 268566528;
		if (Physics.CheckSphere(base.transform.position, this.raycastDistance, layerMask))
		{
			Collider[] colliders = Physics.OverlapSphere(base.transform.position, this.raycastDistance, layerMask);
			if (colliders.Length > 0)
			{
				shouldCalculate = true;
			}
			// NumConeAreas is cleared before CalcConeAreas appends, so records from earlier frames
			// never mix in.
			this.NumConeAreas = 0;
			if (shouldCalculate && colliders.Length != 0)
			{
				this.CalcConeAreas(colliders);
			}
		}
		else if (this.NumConeAreas != 0)
		{
			this.NumConeAreas = 0;
		}
		if (this.NumConeAreas == 0)
		{
			// The full-disc triangle list is rebuilt only after a cut frame or after
			// ReGenerateShadow; otherwise it is reused. It holds 18 triangles, (0,1,2) through
			// (0,17,18), then (0,18,1) to close the ring.
			if (!this.IsLastFrameFullCircle || this.RayDistanceChanged)
			{
				this.TriangleList = new int[FarmerShadow.NUM_RAYS * 3];
				for (int i = 0; i < FarmerShadow.NUM_RAYS - 1; i++)
				{
					this.TriangleList[i * 3] = 0;
					this.TriangleList[i * 3 + 1] = i + 1;
					this.TriangleList[i * 3 + 2] = i + 2;
				}
				this.TriangleList[(FarmerShadow.NUM_RAYS - 1) * 3] = 0;
				this.TriangleList[FarmerShadow.NUM_RAYS * 3 - 2] = FarmerShadow.NUM_RAYS;
				this.TriangleList[FarmerShadow.NUM_RAYS * 3 - 1] = 1;
				this.IsLastFrameFullCircle = true;
				this.RayDistanceChanged = false;
			}
		}
		else
		{
			this.IsLastFrameFullCircle = false;
			this.RayDistanceChanged = false;
			// Each stage consumes the previous one's output: the sorted span indices feed the
			// resolve passes, the resolved spans feed the ray merge, and the merged rays drive
			// triangle generation.
			this.SortConeAreas(true);
			this.ResolveIntersectedAreas();
			this.MergeRays();
			int bufferCount = this.GenerateTriangleList();
			// Each pair of buffer entries becomes one triangle fanned from centre vertex 0; an odd
			// last entry is dropped by the integer division.
			int triangleCount = bufferCount / 2;
			this.TriangleList = new int[triangleCount * 3];
			for (int j = 0; j < triangleCount; j++)
			{
				this.TriangleList[j * 3] = 0;
				this.TriangleList[j * 3 + 1] = this.FinalTriangleListBuffer[j * 2];
				this.TriangleList[j * 3 + 2] = this.FinalTriangleListBuffer[j * 2 + 1];
			}
		}
		this.shadowObject.transform.rotation = Quaternion.identity;
		// The whole 256-vertex array is uploaded; scratch vertices past the last one written stay
		// in the mesh, but no triangle uses them.
		this.ShadowMesh.vertices = this.VertexList;
		this.ShadowMesh.triangles = this.TriangleList;
		this.ShadowMesh.uv = this.UVList;
	}

	/// <summary>
	/// Moves rim vertices 1 to 18 to the current raycastDistance, which Awake applied only once. It
	/// also sets RayDistanceChanged, so Update's next recompute rebuilds the full-disc triangle
	/// list even if the last frame already drew a full disc.
	/// </summary>
	public void ReGenerateShadow()
	{
		if (BaseBuildDifferenceService.DisableSomeVfx)
		{
			return;
		}
		this.RayDistanceChanged = true;
		for (int i = 1; i < FarmerShadow.NUM_RAYS + 1; i++)
		{
			this.VertexList[i].x = this.FloatBuffer[4 * (FarmerShadow.CIRCLE_RAY_OFFSET + i - 1) + 2] * this.raycastDistance;
			this.VertexList[i].z = this.FloatBuffer[4 * (FarmerShadow.CIRCLE_RAY_OFFSET + i - 1) + 3] * this.raycastDistance;
		}
	}

	/// <summary>
	/// Shows or hides the whole shadow child; while DisableSomeVfx is set, it stays hidden whatever
	/// is requested.
	/// </summary>
	public void EnableShadow(bool enable)
	{
		if (BaseBuildDifferenceService.DisableSomeVfx)
		{
			enable = false;
		}
		this.shadowObject.active = enable;
	}

	/// <summary>
	/// Upper bound on the passes in ResolveIntersectedAreas.
	/// </summary>
	private const int MAX_LOOP_NUM = 10;

	/// <summary>
	/// Number of fixed rim rays and rim vertices, placed 20 degrees apart.
	/// </summary>
	private const int NUM_RAYS = 18;

	/// <summary>
	/// Span records fill FloatBuffer floats 0 to 255 (32 × 8), ending just below the rim rays at
	/// ray slot CIRCLE_RAY_OFFSET (float 256).
	/// </summary>
	private const int MAX_CONE_AREAS = 32;

	/// <summary>
	/// Size of the vertex arrays: the centre, the 18 rim vertices, and room for the points
	/// GenerateTriangleList adds.
	/// </summary>
	private const int MAX_NUM_VERTICES = 256;

	private const int BUFFER_OFFSET = 256;

	private const int CIRCLE_RAY_OFFSET = 64;

	/// <summary>
	/// Radius of the disc and of the collider query; after changing it, call ReGenerateShadow so
	/// the rim vertices follow.
	/// </summary>
	public float raycastDistance = 5f;

	/// <summary>
	/// Count of live span records; during ResolveIntersectedAreas the record slots in use can
	/// extend past it.
	/// </summary>
	private int NumConeAreas;

	public GameObject shadowObject;

	private Mesh ShadowMesh;

	private Vector3[] VertexList;

	/// <summary>
	/// Reallocated on each rebuild and kept between frames, so a full disc can be reused.
	/// </summary>
	private int[] TriangleList;

	private Vector2[] UVList;

	private Vector3[] NormalList;

	private Color[] ColorList;

	/// <summary>
	/// Scratch for CalcConeAreas, per box: up to eight candidate points (four corners, four rim
	/// crossings), with x, z pairs in PossiblePoints and a flag marking which points are valid.
	/// </summary>
	private bool[] PossiblePointsFlag = new bool[8];

	private float[] PossiblePoints = new float[16];

	private float[] SquaredDistances = new float[8];

	private float[] Angles = new float[8];

	/// <summary>
	/// Span records of 8 floats start at float 0, and the ray code reads each one as two 4-float
	/// rays (angle, squared distance, x, z); the 18 rim rays follow from ray slot
	/// CIRCLE_RAY_OFFSET.
	/// </summary>
	private float[] FloatBuffer = new float[4 * (FarmerShadow.CIRCLE_RAY_OFFSET + FarmerShadow.NUM_RAYS)];

	/// <summary>
	/// Vertex-index pairs from GenerateTriangleList, two entries per triangle.
	/// </summary>
	private int[] FinalTriangleListBuffer = new int[400];

	/// <summary>
	/// Span record slots in start-angle order; −1 marks a span removed during resolution until
	/// SortConeAreas compacts the list.
	/// </summary>
	private int[] SortedAreaIndices = new int[FarmerShadow.MAX_CONE_AREAS + 1];

	/// <summary>
	/// Ray slots of the sorted spans, with each span's start ray followed by its end ray.
	/// </summary>
	private int[] SortedRayIndices = new int[FarmerShadow.MAX_CONE_AREAS * 2 + 1];

	/// <summary>
	/// All span rays and rim rays merged by angle; sized for 32 spans plus the 18 rim rays.
	/// </summary>
	private int[] FinalRayIndices = new int[FarmerShadow.MAX_CONE_AREAS * 2 + FarmerShadow.NUM_RAYS];

	private bool isHunter;

	/// <summary>
	/// Set by ReGenerateShadow and cleared when Update next builds a triangle list.
	/// </summary>
	private bool RayDistanceChanged;

	private bool IsLastFrameFullCircle;

	private int currentLoopNum;

	/// <summary>
	/// The last local position used for a recompute; it is compared exactly, so any change triggers
	/// work.
	/// </summary>
	private Vector3 currentPosition = new Vector3(0f, 0f, 0f);

	private const float DistanceForCalculateShadow = 15f;

	private const float DistanceForDisplayShadow = 20f;

	private const float DistanceDisplayHunterShadow = 25f;

	/// <summary>
	/// CalcConeAreas does not record spans narrower than this many degrees.
	/// </summary>
	private const float ANGLE_IGNORE_VALUE = 1.5f;

	/// <summary>
	/// Upper-bound slack in the segment test of GetIntersectionLines; the lower bounds there use a
	/// literal 0.001.
	/// </summary>
	private const float LINE_INTERSECTION_TOLERANCE = 0.001f;
}
