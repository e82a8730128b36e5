// The project's UI screen helper (missing from the first commit), written from its callers:
// LuaUIManager, AutoSetHeight, FullScenePanel, FullSceneSprite, DDItem, Monster_Normal.
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The UI's size in UIRoot units (set by ResourceManager.OnInit, or by FullSceneSprite when
	/// still 0), the layout's design size, and widget measuring.
	/// </summary>
	public class UIManager
	{
		public const float StaticScreenWidth = 1280f;
		public const float StaticScreenHeight = 720f;

		public static float ScreenWidth = 0f;
		public static float ScreenHeight = 0f;

		static UIManager instance = null;

		public UIRoot uiRoot;

		/// <summary>The single instance; its uiRoot is the first UIRoot in the scene.</summary>
		public static UIManager GetInstance()
		{
			if (instance == null)
			{
				instance = new UIManager();
			}
			if (instance.uiRoot == null && UIRoot.list.Count > 0)
			{
				instance.uiRoot = UIRoot.list[0];
			}
			return instance;
		}

		/// <summary>
		/// The rectangle, in obj's local space, that covers obj's widgets (and its children's when
		/// includeChild). rect is left as it is when there is no widget.
		/// </summary>
		public static void GetWidgetInfo(GameObject obj, ref Rect rect, bool includeChild)
		{
			UIWidget[] widgets = includeChild ? obj.GetComponentsInChildren<UIWidget>() : obj.GetComponents<UIWidget>();
			bool any = false;
			float xMin = 0, yMin = 0, xMax = 0, yMax = 0;
			foreach (UIWidget w in widgets)
			{
				Vector2 po = w.pivotOffset;
				for (int c = 0; c < 4; c++)
				{
					Vector3 corner = new Vector3(((c & 1) - po.x) * w.width, ((c >> 1) - po.y) * w.height, 0f);
					Vector3 p = obj.transform.InverseTransformPoint(w.transform.TransformPoint(corner));
					if (!any || p.x < xMin) xMin = p.x;
					if (!any || p.y < yMin) yMin = p.y;
					if (!any || p.x > xMax) xMax = p.x;
					if (!any || p.y > yMax) yMax = p.y;
					any = true;
				}
			}
			if (any)
			{
				rect = new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
			}
		}

		/// <summary>The UI has no tip widget; the tip goes to the log.</summary>
		public static void ShowTipMessage(string msg)
		{
			CLogger.Log(msg);
		}
	}
}
