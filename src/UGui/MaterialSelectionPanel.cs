/*
 * Panel for picking equipment or materials from an icon list with sorting. Refresh records which
 * kind of selection is being made in Type.
 */
using System.Collections.Generic;
using UnityEngine;
using Obrivel;

using System;
using unitUtility;

namespace UGui
{
	public class MaterialSelectionPanel: BaseUiPanel
	{
		#region Public Data Member

	    public const string Name = "UGuiPrefabs/MaterialSelectionPanel";
		public GeneralIconListUI	GeneralIconListUi;
		public SortUI				SortUi;
		#endregion

		/// <summary>
		/// Selects what the panel lists: equipment or materials.
		/// </summary>
		public enum ESelectionType :int
		{
			Equip,
			Material
		}

		#region Functions

		public	ESelectionType		Type	{ get; protected set; }

		public System.Action<List<GeneralIcon>> SelectionChangeCallback	{ get; protected set; }

		/// <summary>
		/// Only the selection type is stored here. The callback argument is not assigned to
		/// SelectionChangeCallback.
		/// </summary>
		public void Refresh(ESelectionType inType, System.Action<List<GeneralIcon>> inSelectionChangeCallback)
		{
			Type = inType;
		}
			
		public void OnButtonCloseClicked()
		{
		}

		public void ButtonConfirmClicked()
		{
		}

		#endregion
	}
}
