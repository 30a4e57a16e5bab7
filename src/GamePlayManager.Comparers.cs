/*
 * Loads profile pictures onto sprite renderers and holds a large set of static comparison methods
 * for sorting Transforms, vectors and lists. LoadProfile is a coroutine: it waits for the
 * download, then builds a centred sprite either from the downloaded image or from
 * Manager.Original_Texture. The comparers each return the sign of a single float or int
 * comparison, so any of them can be passed as a Comparison<T> to List<T>.Sort or Array.Sort. Many
 * share a name and differ only by parameter type; the compiler picks the overload that matches the
 * element type of the collection being sorted.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public partial class GamePlayManager : MonoBehaviour
{
	/// <summary>
	/// Coroutine, so it must be started with StartCoroutine; control returns to the caller at the
	/// yield and resumes once the request finishes.
	/// </summary>
	public IEnumerator LoadProfile(string url,SpriteRenderer sprite)
	{
		WWW www=new WWW(url);
		// Yielding the WWW object suspends this coroutine until the download completes, so nothing
		// below runs on a half-loaded image.
		yield return www;
		
		// This url is matched exactly. It skips the downloaded image and always uses
		// Manager.Original_Texture, if the renderer is still there.
		if(url=="https://lh3.googleusercontent.com/-XdUIqdMkCWA/AAAAAAAAAAI/AAAAAAAAAAA/4252rscbv5M/photo.jpg")
		{
			// The sprite renderer may have been destroyed while the download was pending; Unity's
			// overloaded null check catches that and the assignment is skipped.
			if(sprite!=null)
			{
				// The rect spans the whole texture, the pivot (0.5, 0.5) centres it, and 100
				// pixels map to one world unit, so a 200 by 200 texture becomes a 2 by 2 unit
				// sprite.
				sprite.sprite = Sprite.Create(Manager.Original_Texture, new Rect (0, 0, Manager.Original_Texture.width, Manager.Original_Texture.height), new Vector2 (0.5f, 0.5f), 100);
			}
		}
		
		else if(www.isDone)
		{
			// Both sides must differ from 8. An image that is 8 in only one dimension also falls
			// through to Manager.Original_Texture. Each read of www.texture makes a new texture,
			// so it is read once.
			Texture2D selfTexture=www.texture;
			if(selfTexture.width!=8 && selfTexture.height!=8)
			{
				// Called with 129 by 129; the Sprite.Create below reads width and height after
				// this call, so its rect always matches the texture's size at that point.
				TextureScale.Bilinear(selfTexture,129,129);	
				
				if(sprite!=null)
				{
					sprite.sprite = Sprite.Create(selfTexture, new Rect (0, 0, selfTexture.width, selfTexture.height), new Vector2 (0.5f, 0.5f), 100);
				}	
			}
			else
			{
				// The downloaded texture is not shown on this branch, so it is destroyed here
				// instead of staying in memory.
				Destroy(selfTexture);
				if(sprite!=null)
				{
					// Same fallback sprite as the exact-url branch above, with the same centred
					// pivot and 100 pixels per unit.
					sprite.sprite = Sprite.Create(Manager.Original_Texture, new Rect (0, 0, Manager.Original_Texture.width, Manager.Original_Texture.height), new Vector2 (0.5f, 0.5f), 100);
				}	
				
				
			}
			
		}
		
	}
	
	
	
	
#region Algorithms
    /// <summary>
    /// Ascending by local x: a at x=1 and b at x=3 gives -1, so a sorts first. Single.CompareTo
    /// treats NaN as smaller than every number, so NaN positions come first. List&lt;T&gt;.Sort is
    /// not stable, so items with equal x may end up in any order.
    /// </summary>
    static int SortByXAxis(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    /// <summary>
    /// Vector3 overload of the same name: ascending by x.
    /// </summary>
    static int SortByXAxis(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    /// <summary>
    /// Vector4 overload that sorts by w, not x, and descending because b is compared to a: w values
    /// 1, 3, 2 sort to 3, 2, 1.
    /// </summary>
    static int SortByXAxis(Vector4 a, Vector4 b){return b.w.CompareTo(a.w);}
    /// <summary>
    /// Same descending-by-w order as the Vector4 overload above.
    /// </summary>
    static int SortByXAxis1(Vector4 a, Vector4 c){return c.w.CompareTo(a.w);}
    static int SortByXAxis2(Vector4 a, Vector4 c){return c.w.CompareTo(a.w);}
    static int SortByXAxis1(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis1(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    /// <summary>
    /// Descending by local x, the reverse of SortByXAxis1 for Transforms.
    /// </summary>
    static int SortByXAxis2(Transform a, Transform b){return b.localPosition.x.CompareTo(a.localPosition.x);}
    static int SortByXAxis3(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis4(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis5(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis6(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    /// <summary>
    /// Orders lists by the local x of their first Transform, descending. Every inner list must hold
    /// at least one element, or the index [0] throws ArgumentOutOfRangeException during the sort.
    /// </summary>
    static int SortByXAxis7(List<Transform> a, List<Transform> b){return b[0].localPosition.x.CompareTo(a[0].localPosition.x);}
    static int SortByXAxis8(List<Transform> a, List<Transform> b){return b[0].localPosition.x.CompareTo(a[0].localPosition.x);}
    static int SortByXAxis9(List<Transform> a, List<Transform> b){return b[0].localPosition.x.CompareTo(a[0].localPosition.x);}
    static int SortByXAxis5x(List<Transform> a, List<Transform> b){return b[0].localPosition.x.CompareTo(a[0].localPosition.x);}
    static int SortByXAxisx(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis1x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis2x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByXAxis3x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis4x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis5x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByXAxis6x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis7x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis8x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByXAxis9x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis11x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    /// <summary>
    /// Descending variant: larger local x comes first.
    /// </summary>
    static int SortByXAxis12x(Transform a, Transform b){return b.localPosition.x.CompareTo(a.localPosition.x);}
    static int SortByXAxis13x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis14x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis15x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis16x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByXAxis17x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis20x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    /// <summary>
    /// Descending by local x, unlike its ascending neighbours.
    /// </summary>
    static int SortByXAxis21x(Transform a, Transform b){return b.localPosition.x.CompareTo(a.localPosition.x);}
    static int SortByXAxis22x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis23x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis24x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis25x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByXAxis26x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis28x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    /// <summary>
    /// Descending by local x.
    /// </summary>
    static int SortByXAxis29x(Transform a, Transform b){return b.localPosition.x.CompareTo(a.localPosition.x);}
    static int SortByXAxis30x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis31x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis32x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis33x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByXAxis34x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis35x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis36x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    /// <summary>
    /// Descending by the first element's local x, like SortByXAxis7; empty inner lists throw.
    /// </summary>
    static int SortByXAxis37x(List<Transform> a, List<Transform> b){return b[0].localPosition.x.CompareTo(a[0].localPosition.x);}
    static int SortByXAxis38x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis39x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    /// <summary>
    /// Descending by w, like the Vector4 comparers at the top.
    /// </summary>
    static int SortByXAxis40x(Vector4 a, Vector4 b){return b.w.CompareTo(a.w);}
    static int SortByXAxis41x(Vector4 a, Vector4 c){return c.w.CompareTo(a.w);}
    /// <summary>
    /// Parameters are named c and c1, but the order is the same: descending by w.
    /// </summary>
    static int SortByXAxis42x(Vector4 c, Vector4 c1){return c1.w.CompareTo(c.w);}
    /// <summary>
    /// Descending by first-element local x; each inner list needs at least one entry.
    /// </summary>
    static int SortByXAxis43x(List<Transform> a, List<Transform> b){return b[0].localPosition.x.CompareTo(a[0].localPosition.x);}
    static int SortByXAxis44x(List<Transform> a, List<Transform> b){return b[0].localPosition.x.CompareTo(a[0].localPosition.x);}
    static int SortByXAxis45x(List<Transform> a, List<Transform> b){return b[0].localPosition.x.CompareTo(a[0].localPosition.x);}
    static int SortByXAxis46x(List<Transform> a, List<Transform> b){return b[0].localPosition.x.CompareTo(a[0].localPosition.x);}
    static int SortByXAxis47x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    /// <summary>
    /// Descending by local x.
    /// </summary>
    static int SortByXAxis48x(Transform a, Transform b){return b.localPosition.x.CompareTo(a.localPosition.x);}
    static int SortByXAxis49x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis50x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis51x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis52x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByXAxis53x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis54x(Transform a, Transform b){return a.localPosition.x.CompareTo(b.localPosition.x);}
    static int SortByXAxis55x(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    /// <summary>
    /// Ascending by z. In the SortByZAxis group, about half the methods compare z and the rest
    /// compare x, so check each body before reuse.
    /// </summary>
    static int SortByZAxis(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    /// <summary>
    /// Despite the name, this compares x, ascending.
    /// </summary>
    static int SortByZAxis1(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByZAxis2(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByZAxis3(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByZAxis4(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByZAxis5(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByZAxis6(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByZAxis7(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    /// <summary>
    /// Ascending by z.
    /// </summary>
    static int SortByZAxis8(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    static int SortByZAxis9(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    static int SortByZAxis10(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByZAxis11(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    static int SortByZAxis12(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    static int SortByZAxis13(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByZAxis14(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    static int SortByZAxis15(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    static int SortByZAxis16(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByZAxis17(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    static int SortByZAxis18(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    static int SortByZAxis19(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByZAxis23(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    static int SortByZAxis24(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    static int SortByZAxis25(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    static int SortByZAxis26(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    static int SortByZAxis27(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    static int SortByZAxis28(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
	 /// <summary>
	 /// Orders lists by element count, largest first: counts 2, 5, 3 sort to 5, 3, 2. The elements
	 /// themselves are not looked at.
	 /// </summary>
	 static int SortByZAxis20(List<Vector3> a, List<Vector3> b){return b.Count.CompareTo(a.Count);}
    /// <summary>
    /// Ascending by z.
    /// </summary>
    static int SortByZAxis21(Vector3 a, Vector3 b){return a.z.CompareTo(b.z);}
    /// <summary>
    /// Ascending by x, not z.
    /// </summary>
    static int SortByZAxis22(Vector3 a, Vector3 b){return a.x.CompareTo(b.x);}
    #endregion
	
}
