/*
 * Sorts RaycastHit arrays by distance, nearest first. Each hit is wrapped in a RaycastResult that
 * compares by distance, the wrappers are sorted, and the hits are written back into the input
 * array, which is also returned.
 */
using UnityEngine;


namespace utils.extensionmethods
{
	public static class RaycastHitExtensions
	{
		public static RaycastHit[] OrderByDistance(this RaycastHit[] hits)
		{
						
			RaycastResult[] results = new RaycastResult[hits.Length];
			for(int i=0;i<hits.Length;i++){
				results[i]=new RaycastResult(hits[i]);
			}
			// Array.Sort is not stable, so hits at equal distances may come out in any order.
			System.Array.Sort(results);		
			for(int i=0;i<results.Length;i++){
				// Overwrites the caller's array, so the caller's array is reordered as well.
				hits[i]=results[i].RaycastHit;
			}
			return hits;
		}
	}
	public class RaycastResult : System.IComparable<RaycastResult>{
		private float distance;
		public RaycastResult(RaycastHit hit){
			distance=hit.distance;
			RaycastHit=hit;
		}
		public RaycastHit RaycastHit{
			get;set;
		}
		public int CompareTo(RaycastResult other) {
			return distance.CompareTo(other.distance);
		}
	}
}
