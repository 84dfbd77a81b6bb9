/*
 * Tracks a 2D point over recent frames, keeping up to numFramesToTrack positions. It turns the
 * point's mean per-frame motion, or its offset from the start, into a direction. Directions are
 * either snapped to one axis as a unit vector or scaled so that |x|+|y| is 1. They come back as
 * zero below the matching stationary threshold.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TorroNor
{

	public class PlanarTracker
	{
		public string id;
		int numFramesToTrack;
		Vector2 startPos;
		/// <summary>
		/// Stays zero until update is first called, so getDistanceFromStart returns minus startPos
		/// before then.
		/// </summary>
		Vector2 currentPos;
		Queue<Vector2> previousPos;

		public float stationaryPositionThreshold = 5;
		public float stationaryVelocityThreshold = 1;

		public PlanarTracker(string id,Vector2 startPos,int numFramesToTrack)
		{
			this.id = id;
			this.startPos = startPos;
			this.numFramesToTrack = numFramesToTrack;
			previousPos = new Queue<Vector2>(numFramesToTrack);
			previousPos.Enqueue(startPos);
		}

		public void update(Vector2 currentPos)
		{
			this.currentPos = currentPos;
			if(previousPos.Count == numFramesToTrack)
			{
				previousPos.Dequeue();
			}
			previousPos.Enqueue(currentPos);
		}

		public Vector2 getAverageVelocity()
		{
			Vector2 totalVelocity = Vector2.zero;
			Vector2? prevSample = null;

			foreach(Vector2 sample in previousPos)
			{
				if(prevSample != null)
				{
					totalVelocity += sample - prevSample.Value;
				}
				prevSample = sample;
			}

			// The differences telescope to newest minus oldest, so samples (0,0),(2,0),(6,0) give
			// (6,0)/2 = (3,0); Max avoids dividing by zero when there is only one sample.
			return totalVelocity/Mathf.Max(1, previousPos.Count-1);
		}

		public Vector2 getDistanceFromStart()
		{
			return currentPos - startPos;
		}


		public Vector2 getMostProminantVelocityDirection()
		{
			return calculateMostProminantDirection(getAverageVelocity(),stationaryVelocityThreshold);
		}



		public Vector2 getMostProminantPositionDirection()
		{
			return calculateMostProminantDirection(getDistanceFromStart(),stationaryPositionThreshold);
		}



		static Vector2 calculateMostProminantDirection(Vector2 direction, float threshold)
		{
			if(direction.magnitude <= threshold)
			{
				return Vector2.zero;
			}

			// Ties go to the y axis, e.g. (3,-4) gives (0,-1).
			if( Mathf.Abs(direction.x) > Mathf.Abs(direction.y) )
			{
				direction.y = 0;
				direction.x /= Mathf.Abs(direction.x);
			}
			else
			{
				direction.x = 0;
				direction.y /= Mathf.Abs(direction.y);
			}

			return direction;
		}





		public Vector2 getDecimalVelocityDirection()
		{
			return calculateDecimalDirection(getAverageVelocity(),stationaryVelocityThreshold);
		}




		public Vector2 getDecimalPositionDirection()
		{
			return calculateDecimalDirection(getDistanceFromStart(),stationaryPositionThreshold);
		}



		static Vector2 calculateDecimalDirection(Vector2 direction, float threshold)
		{
			
			// Example: (3,-1) has size 4, so with a threshold of 1 it gives (0.75,-0.25).
			float size = Mathf.Abs(direction.x) + Mathf.Abs(direction.y);
			
			if(size >= threshold)
			{
				return direction/size;
			}
			else
			{
				return Vector2.zero;
			}
			
		}





	}
}
