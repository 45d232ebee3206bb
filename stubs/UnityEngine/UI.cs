// Stand-in for Unity's UI (UnityEngine.UI): Graphic, Image, Text, Button and VertexHelper. Nothing is drawn; a
// Graphic's mesh is only counted, so a graphic that draws nothing can be told from one that does.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		internal int currentVertCount { get; private set; }

		public void Clear() { currentVertCount = 0; }

		internal void AddQuad() { currentVertCount += 4; }
	}

	public abstract class Graphic : MonoBehaviour
	{
		private Color graphicColor = Color.white;

		public virtual Color color
		{
			get { return graphicColor; }
			set
			{
				graphicColor = value;
				SetVerticesDirty();
			}
		}

		public bool raycastTarget { get; set; } = true;

		public virtual void SetMaterialDirty() { }

		public virtual void SetVerticesDirty() { }

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			vh.AddQuad();
		}

		/// <summary>The number of vertices the graphic's mesh gets.</summary>
		internal int Rebuild()
		{
			var vh = new VertexHelper();
			OnPopulateMesh(vh);
			return vh.currentVertCount;
		}
	}

	public class Image : Graphic
	{
		private float fill = 1;

		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		private string textValue = "";

		public virtual string text { get { return textValue; } set { textValue = value; } }
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		private readonly ButtonClickedEvent clicked = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return clicked; } }
	}
}
