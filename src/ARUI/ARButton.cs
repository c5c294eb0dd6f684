using System.Collections.Generic;
using UnityEngine;

namespace ARUI
{
	/// <summary>
	/// A panel button. The left pointer's ray highlights it, and a trigger press while it is
	/// highlighted presses it: buttonSelected flips and onSelect or onDeSelect runs, as the scene
	/// wired them. onHighlight and onClick run when the pointer comes onto it and when it is
	/// pressed. A disabled button can't be pressed.
	/// </summary>
	public class ARButton : MonoBehaviour
	{
		/// <summary>
		/// Set by PointerSystemController on a trigger press while nothing is held; the highlighted
		/// button takes it, so one press presses once.
		/// </summary>
		public static bool pointerAction;
		/// <summary>
		/// The button the pointer is on now, else null.
		/// </summary>
		public static ARButton lastButton;

		static List<ARButton> buttonList = new List<ARButton>();

		public bool buttonSelected;
		public Color selectColor = Color.green;
		public Color deSelectColor = Color.gray;

		public delegate void OnButton();
		public OnButton onSelect;
		public OnButton onDeSelect;
		public OnButton onHighlight;
		public OnButton onClick;

		bool buttonEnabled = true;
		Collider buttonCollider;
		Renderer buttonRenderer;

		void Awake()
		{
			buttonList.Add(this);
			buttonCollider = GetComponent<Collider>();
			buttonRenderer = GetComponent<Renderer>();
		}

		void Start()
		{
			SetColor();
		}

		void OnDestroy()
		{
			buttonList.Remove(this);
		}

		void Update()
		{
			var leftPointer = PointerSystemController.pointerSystemArray[0].leftPointer;
			Ray ray = new Ray(leftPointer.transform.position, leftPointer.transform.forward);
			RaycastHit hit;
			if (buttonCollider.Raycast(ray, out hit, float.MaxValue))
			{
				if (lastButton != this)
				{
					lastButton = this;
					if (buttonEnabled && onHighlight != null)
					{
						onHighlight();
					}
				}
				if (pointerAction && buttonEnabled)
				{
					pointerAction = false;
					ButtonSelected();
					if (onClick != null)
					{
						onClick();
					}
				}
			}
			else if (lastButton == this)
			{
				lastButton = null;
			}
		}

		public static bool IsButtonHighlighted()
		{
			return lastButton != null;
		}

		public static void DisableAllButtons()
		{
			for (int i = 0; i < buttonList.Count; i++)
			{
				buttonList[i].buttonEnabled = false;
			}
		}

		public static void EnableAllButtons()
		{
			for (int i = 0; i < buttonList.Count; i++)
			{
				buttonList[i].buttonEnabled = true;
			}
		}

		public void EnableButton()
		{
			buttonEnabled = true;
		}

		/// <summary>
		/// The press: flips the selection and runs what the scene wired for it.
		/// </summary>
		public void ButtonSelected()
		{
			buttonSelected = !buttonSelected;
			SetColor();
			if (buttonSelected)
			{
				if (onSelect != null)
				{
					onSelect();
				}
			}
			else
			{
				if (onDeSelect != null)
				{
					onDeSelect();
				}
			}
		}

		/// <summary>
		/// Sets the state and its colour without running anything.
		/// </summary>
		public void SetSelectColor()
		{
			buttonSelected = true;
			SetColor();
		}

		public void SetDeSelectColor()
		{
			buttonSelected = false;
			SetColor();
		}

		void SetColor()
		{
			if (buttonRenderer != null)
			{
				buttonRenderer.material.color = buttonSelected ? selectColor : deSelectColor;
			}
		}
	}
}
