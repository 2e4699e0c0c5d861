/*
 * Draws a full-size overlay with a rectangular hole over a target RectTransform, and lets touches
 * pass only through that hole. setClip or setUpdateClip raise a flag, and Update then marks the
 * graphic dirty every frame until OnPopulateMesh builds a mesh with the hole. The mesh is made of
 * four bands around the hole, and IsRaycastLocationValid uses the same rectangle to decide which
 * touches are blocked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ixbeNex
{
	public class GuideHighlightMask : Image, ICanvasRaycastFilter {
		/// <summary>
		/// Target whose rectangle is cut out of the mask; while null, the mask is drawn transparent
		/// and blocks no touches.
		/// </summary>
		RectTransform mrectclip;
		[HideInInspector]
		public Canvas canvas;

		/// <summary>
		/// Stays true, so the graphic is re-dirtied every frame, until a rebuild with a hole
		/// succeeds.
		/// </summary>
		private bool mNeedUpdate;
		/// <summary>
		/// When true, touches are blocked everywhere, the hole included.
		/// </summary>
		[HideInInspector]
		public bool disTouch;

		void Start () {
			canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
		}
		/// <summary>
		/// With update false, the graphic is dirtied once and no per-frame redraw is requested.
		/// </summary>
		public void setClip(RectTransform rectclip, bool update = true) {
			if(update) {
                mrectclip = rectclip;
				mNeedUpdate = true;
				SetAllDirty();
			} else {
				SetAllDirty();
				mrectclip = rectclip;
			}
		}

		public void setUpdateClip() {
			mNeedUpdate = true;
		}

		void Update() {
			if(mNeedUpdate) {
				SetAllDirty();
			}
		}

		/// <summary>
		/// Returning true makes the mask catch the touch, so only points inside the target's screen
		/// rectangle fall through.
		/// </summary>
		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
		{
			if(disTouch)
			{
				return true;
			}
            if (mrectclip != null)
            {
                return !RectTransformUtility.RectangleContainsScreenPoint(mrectclip, sp, eventCamera);
            }
            return false;
			
		}

		protected override void OnPopulateMesh(VertexHelper vh) {
			Color col = color;
			// Without a target or canvas, a fully transparent quad fills the rect and the canvas
			// is looked up again.
			if(mrectclip == null || canvas == null) {
				canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
				col.a = 0;
				vh.Clear();
				vh.AddVert(new Vector3(-rectTransform.rect.width / 2, rectTransform.rect.height / 2), col, Vector2.zero);
				vh.AddVert(new Vector3(0 + rectTransform.rect.width / 2, rectTransform.rect.height / 2), col, Vector2.zero);
				vh.AddVert(new Vector3(0 + rectTransform.rect.width / 2, -rectTransform.rect.height / 2), col, Vector2.zero);
				vh.AddVert(new Vector3(-rectTransform.rect.width / 2, -rectTransform.rect.height / 2), col, Vector2.zero);
				vh.AddTriangle(0, 1, 2);
				vh.AddTriangle(2, 3, 0);
				return;
			}
			Vector2 pos, rectPos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, rectTransform.position, canvas.worldCamera, out rectPos);
			// If the target's point cannot be mapped, the old mesh is kept and the flag stays set,
			// so a retry follows next frame.
			if(RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, mrectclip.position, canvas.worldCamera, out pos)) {
				vh.Clear();
				// Only the target's own localScale widens the hole; parent scaling is not applied.
				float scaleX = mrectclip.localScale.x, scaleY = mrectclip.localScale.y;
				vh.AddVert(new Vector3(rectPos.x-rectTransform.rect.width/2, rectPos.y + rectTransform.rect.height/2), col, Vector2.zero);
				vh.AddVert(new Vector3(rectPos.x+rectTransform.rect.width/2, rectPos.y + rectTransform.rect.height/2), col, Vector2.zero);
				vh.AddVert(new Vector3(rectPos.x+rectTransform.rect.width/2, pos.y + scaleY * mrectclip.rect.height / 2), col, Vector2.zero);
				vh.AddVert(new Vector3(rectPos.x-rectTransform.rect.width/2, pos.y + scaleY * mrectclip.rect.height / 2), col, Vector2.zero);

				vh.AddVert(new Vector3(pos.x - scaleX * mrectclip.rect.width / 2, pos.y + scaleY * mrectclip.rect.height / 2), col, Vector2.zero);
				vh.AddVert(new Vector3(pos.x - scaleX * mrectclip.rect.width / 2, pos.y - scaleY * mrectclip.rect.height / 2), col, Vector2.zero);
				vh.AddVert(new Vector3(rectPos.x-rectTransform.rect.width/2, pos.y - scaleY * mrectclip.rect.height / 2), col, Vector2.zero);

				vh.AddVert(new Vector3(rectPos.x+rectTransform.rect.width/2, pos.y - scaleY * mrectclip.rect.height / 2), col, Vector2.zero);
    
				vh.AddVert(new Vector3(rectPos.x+rectTransform.rect.width/2, rectPos.y - rectTransform.rect.height / 2), col, Vector2.zero);
				vh.AddVert(new Vector3(rectPos.x-rectTransform.rect.width/2, rectPos.y - rectTransform.rect.height / 2), col, Vector2.zero);
				
				vh.AddVert(new Vector3(pos.x + scaleX * mrectclip.rect.width / 2, pos.y + scaleY * mrectclip.rect.height / 2), col, Vector2.zero);
				vh.AddVert(new Vector3(pos.x + scaleX * mrectclip.rect.width / 2, pos.y - scaleY * mrectclip.rect.height / 2), col, Vector2.zero);
			    
				// Bands are top, left, bottom and right. Mask 1000x800 at (0,0), target 200x100 at
				// (100,50): top covers y 400..100, left x -500..0, right x 200..500, bottom y
				// 0..-400.
				vh.AddTriangle(0, 1, 2);
				vh.AddTriangle(2, 3, 0);
				vh.AddTriangle(3, 4, 5);
				vh.AddTriangle(5, 6, 3);
				vh.AddTriangle(6, 7, 8);
				vh.AddTriangle(8, 9, 6);
				vh.AddTriangle(10, 2, 7);
				vh.AddTriangle(7, 11, 10);
                
				mNeedUpdate = false;
			}
			
		}
	}
}
