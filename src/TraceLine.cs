/*
 * Draws a thick line segment into a Texture2D as a filled quadrilateral. TraceLineOnTexture
 * offsets both endpoints by width along the segment's perpendicular, walks the four edges with an
 * integer Bresenham-style stepper that records the leftmost and rightmost x per row, then fills
 * each row between them. The start edge reuses the previous call's normal, so consecutive calls
 * join without gaps; ResetNormals starts a new chain.
 */
using UnityEngine;

public class TraceLine {
	private Texture2D texture;
	/// <summary>
	/// Per-row horizontal extent of the current quad, indexed from lowerBound; -1 marks a row no
	/// edge has touched.
	/// </summary>
	private int[] xmins;
	private int[] xmaxs;
	private bool lastNormalSet = false;
	private Vector2 lastNormal;
	private Color color = Color.black;

	public TraceLine() {}

	public void ResetNormals() {
		lastNormalSet = false;
	}

	public void TraceLineOnTexture(Vector2 origin, Vector2 target, int width, Texture2D tex) {
		texture = tex;

		Vector2 v = target - origin;
		// Perpendicular of the direction; width is applied on each side along it, so the stroke is
		// about 2 * width + 1 pixels thick.
		Vector2 normal = new Vector2(v.y, -v.x);
		normal.Normalize();

		if (!lastNormalSet) {
			lastNormal = normal;
			lastNormalSet = true;
		}

		// Example: origin (0,0), target (10,0) and width 2 give normal (0,-1) and corners (0,2),
		// (0,-2), (10,-2), (10,2), filling rows -2 to 2 from x 0 to 10.
		Vector2 w1 = origin - width * lastNormal;
		Vector2 w2 = origin + width * lastNormal;
		Vector2 w3 = target + width * normal;
		Vector2 w4 = target - width * normal;

		// get bounds
		int lowerBound = (int)w1.y;
		int upperBound = (int)w1.y;

		if (w2.y < lowerBound) {
			lowerBound = (int)w2.y;
		}
		if (w3.y < lowerBound) {
			lowerBound = (int)w3.y;
		}
		if (w4.y < lowerBound) {
			lowerBound = (int)w4.y;
		}
		if (w2.y > upperBound) {
			upperBound = (int)w2.y;
		}
		if (w3.y > upperBound) {
			upperBound = (int)w3.y;
		}
		if (w4.y > upperBound) {
			upperBound = (int)w4.y;
		}

		// One row per integer y between the truncated extremes; the edges below are traced in row
		// coordinates by subtracting lowerBound.
		int rows = upperBound - lowerBound + 1;
		xmins = new int[rows];
		xmaxs = new int[rows];

		// reset values
		for (int i = 0; i < rows; i++) {
			xmins[i] = -1;
			xmaxs[i] = -1;
		}

		ComputeSegment((int)w1.x, (int)(w1.y - lowerBound), (int)w2.x, (int)(w2.y - lowerBound));
		ComputeSegment((int)w2.x, (int)(w2.y - lowerBound), (int)w3.x, (int)(w3.y - lowerBound));
		ComputeSegment((int)w3.x, (int)(w3.y - lowerBound), (int)w4.x, (int)(w4.y - lowerBound));
		ComputeSegment((int)w4.x, (int)(w4.y - lowerBound), (int)w1.x, (int)(w1.y - lowerBound));

		// Untouched rows are skipped. Pixels are written only with SetPixel, so they appear on the
		// GPU texture only after Texture2D.Apply, which this class does not call.
		for (int i = 0; i < rows; i++) {
			if (xmins[i] == -1 || xmaxs[i] == -1) {
				continue;
			}

			for (int x = xmins[i]; x <= xmaxs[i]; x++) {
				texture.SetPixel(x, i + lowerBound, color);
			}
		}

		// Saved so the next segment's start edge lines up with this segment's end edge.
		lastNormal = normal;
	}

	/// <summary>
	/// Widens row y's recorded span to include x; y must be a valid row index.
	/// </summary>
	private void CheckIfPointInLimits(int x, int y) {
		if (xmins[y] == -1 || x < xmins[y]) {
			xmins[y] = x;
		}

		if (xmaxs[y] == -1 || x > xmaxs[y]) {
			xmaxs[y] = x;
		}
	}

	/// <summary>
	/// Steps from (x1,y1) toward (x2,y2) one pixel at a time along the major axis, using doubled
	/// deltas as an error term that moves the minor axis when it crosses zero. The end point itself
	/// is not recorded, but it is the start of the next edge around the quad; equal endpoints
	/// record nothing.
	/// </summary>
	private void ComputeSegment(int x1, int y1, int x2, int y2) {
		int a = x2 - x1;
		int b = y2 - y1;
		if (a != 0) {
			if (a > 0) {
				//East
				if (b != 0) {
					if (b > 0) {
						//South
						if (a >= b) {
							//SouthSouthEast
							int d = a;
							// Trace for (0,0) to (4,2): d starts at 4, a becomes 8 and b 4; the
							// recorded points are (0,0), (1,0), (2,1), (3,1), with d going to 0,
							// then -4 which steps y and resets it to 4, then 0.
							a = d << 1;
							b = (b << 1);
							while (true) {
								CheckIfPointInLimits(x1, y1);
								if (++x1 == x2) {
									break;
								}
								d -= b;
								if (d < 0) {
									++y1;
									d += a;
								}
							}
						}
						else {
							//EastSouthEast
							int d = b;
							b = (d << 1);
							a = (a << 1);
							while (true) {
								CheckIfPointInLimits(x1, y1);
								if (++y1 == y2) {
									break;
								}
								d -= a;
								if (d < 0) {
									++x1;
									d += b;
								}
							}
						}
					}
					else
					{
						//North
						if (a >= -b) {
							//NorthNorthEast
							int d = a;
							a = (d << 1);
							b = (b << 1);
							while (true) {
								CheckIfPointInLimits(x1, y1);
								if (++x1 == x2) {
									break;
								}
								d += b;
								if (d < 0) {
									--y1;
									d += a;
								}
							}
						}
						else {
							//EastNorthEast
							int d = b;
							b = (d << 1);
							a = (a << 1);
							while (true) {
								CheckIfPointInLimits(x1, y1);
								if (--y1 == y2) {
									break;
								}
								d += a;
								if (d > 0) {
									++x1;
									d += b;
								}
							}
						}
					}
				}
				else {
					// Horizontal edge: every x from x1 up to but not including x2 on a single row.
					do {
						CheckIfPointInLimits(x1, y1);
						++x1;
					} while (x1 != x2);
				}
			} else //dx < 0
			{
				// Negative dx mirrors the cases above, stepping x downward.
				b = y2 - y1;
				if (b != 0) {
					if (b > 0) {
						//South
						if (-a >= b) {
							//SouthSouthWest
							int d = a;
							a = (d << 1);
							b = (b << 1);
							while (true) {
								CheckIfPointInLimits(x1, y1);
								if (--x1 == x2) {
									break;
								}
								d += b;
								if (d >= 0) {
									++y1;
									d += a;
								}
							}
						}
						else {
							//WestSouthWest
							int d = b;
							b = (d << 1);
							a = (a << 1);
							while (true) {
								CheckIfPointInLimits(x1, y1);
								if (++y1 == y2) {
									break;
								}
								d += a;
								if (d <= 0) {
									--x1;
									d += b;
								}
							}
						}
					}
					else
					{
						//North
						if (a <= b) {
							//NorthNorthWest
							int d = a;
							a = (d << 1);
							b = (b << 1);
							while (true) {
								CheckIfPointInLimits(x1, y1);
								if (--x1 == x2) {
									break;
								}
								d -= b;
								if (d >= 0) {
									--y1;
									d += a;
								}
							}
						}
						else {
							//WestNorthWest
							int d = b;
							b = (d << 1);
							a = (a << 1);
							while (true) {
								CheckIfPointInLimits(x1, y1);
								if (--y1 == y2) {
									break;
								}
								d -= a;
								if (d >= 0) {
									--x1;
									d += b;
								}
							}
						}
					}
				}
				else {
					do {
						CheckIfPointInLimits(x1, y1);
						--x1;
					} while (x1 != x2);
				}
			}
		} else //dx==0
		{
			b = y2 - y1;
			if (b != 0) {
				if (b > 0) {
					// Vertical edge: one x per row, which still sets both the min and the max of
					// each row it crosses.
					do {
						CheckIfPointInLimits(x1, y1);
						++y1;
					} while (y1 != y2);
				}
				else
				{
					do {
						CheckIfPointInLimits(x1, y1);
						--y1;
					} while (y1 != y2);
				}
			}
		}
	}
}
