/*
 * Fills a grid container with GeneralIcon children, one per source entry, and keeps them in Icons
 * for lookup, sorting, focus and scrolling. Refresh must run before the methods that read Icons.
 * IconPrefab's name, cached in Awake, prefixes each child's name with its position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Reflection;
using System;

namespace UGui
{
	/// <summary>
	/// 通用的道具列表元件。
	/// </summary>
	public class GeneralIconListUI : MonoBehaviour
	{
		public GeneralIcon IconPrefab;
		public Transform ObjectRemove;
		public GridLayoutGroup Container;
		public ScrollRect ScrollRect;

		private string _prefabName = string.Empty;

		private void Awake()
		{
			_prefabName = IconPrefab.name;
		}
		/// <summary>
		/// 獲取目前聚焦的物品。
		/// </summary>
		public GeneralIcon FocusIcon { get; set; }
		/// <summary>
		/// 目前所有的物件。
		/// </summary>
		public List<GeneralIcon> Icons { get; protected set; }
		/// <summary>
		/// 顯示資料的型別。
		/// </summary>
		public Type ElementDataType { get; protected set; }
		/// <summary>
		/// 重新整理元件。
		/// </summary>
		public void Refresh<T>(List<T> inSources)
		{
			// Icons is requested for inSources.Count entries; HideList makes the same call with 0.
			Icons = GameObjectExtensions.GetComponentsInChildren(Container.gameObject, IconPrefab, inSources.Count);
			ElementDataType = typeof(T);
			int i = 0;
			while (i < inSources.Count)
			{
				GeneralIcon icon = Icons[i];
				T itemData = inSources[i];
				//資料也必須要重整！
				icon.Refresh(itemData);
				icon.Selected = false;
				// Selected and Focus are reset after Refresh because Refresh leaves ImageSelected
				// on; setting Focus false does not touch the new flag.
				icon.Focus = false;
				icon.name = _prefabName + "_" + i;
				// IconIndex is the position that ScrollToIcon uses.
				icon.IconIndex = i;
				i++;
			}
		}
		/// <summary>
		/// 排序。
		/// </summary>
		public void Sort<T>(SortOption inOption, ESortDirection inDir)
		{
			// Only names are renumbered after sorting; IconIndex keeps the value from the last
			// Refresh.
			Icons = Container.gameObject.SortChilds<GeneralIcon, T>(inOption, inDir, false);
			int i = 0;
			while (i < Icons.Count)
			{
				GeneralIcon icon = Icons[i];
				icon.name = _prefabName + "_" + i;
				i++;
			}
		}
		/// <summary>
		/// 獲取特定道具的GeneralIcon。
		/// </summary>
		public GeneralIcon GetIcon<T>(T inData)
		{
			if (inData == null) return null;
			// Matches by reference: the icon's typed data for T must be the very object passed.
			return Icons.Find(x => x.GetData<T>() == (object)inData);
		}
		/// <summary>
		/// 獲取特定道具的GeneralIcon。
		/// </summary>
		public GeneralIcon GetIcon<T>(T inData, string inFieldName)
		{
			if ((inData == null) || string.IsNullOrEmpty(inFieldName)) return null;
			try
			{
				Type type = typeof(T);
				PropertyInfo prop = type.GetProperty(inFieldName);
				if (prop == null) return null;
				// Matches icons whose Data property value equals the argument's value, using Equals. A
				// missing property or any reflection exception returns null.
				return Icons.Find(x => object.Equals(prop.GetValue(x.Data, null), prop.GetValue(inData, null)));
			}
			catch (Exception)
			{
				return null;
			}
		}
		/// <summary>
		/// 移除聚焦（如果是被Drag的狀態）。
		/// </summary>
		public void SetFocus(GeneralIcon inIcon = null)
		{
			// Passing null unfocuses every icon; focusing one also clears its new flag through
			// GeneralIcon.Focus.
			foreach (GeneralIcon icon in Icons)
			{
				icon.Focus = (inIcon != null) && (icon == inIcon);
			}
			FocusIcon = inIcon;
		}
		/// <summary>
		/// 捲軸劃動到Icon看的到的地方。
		/// </summary>
		public void ScrollToIcon(GeneralIcon inIcon)
		{
			// Example: FixedColumnCount with constraintCount 4 and 20 icons gives rowCount 4 and
			// columnCount floor(20/4)-1 = 4. Icon index 9 gives column 1 and row 2, so horizontal
			// 0.25 and vertical 1-2/4 = 0.5. Flexible constraint returns without scrolling.
			if (ScrollRect == null || inIcon == null) return;

			var iconCount = Icons.Count;
			var rowCount = 1;
			var columnCount = 1;
			switch (Container.constraint)
			{
				case GridLayoutGroup.Constraint.FixedColumnCount:
					rowCount = Mathf.Clamp(Container.constraintCount, 1, int.MaxValue);
					columnCount = Mathf.Clamp(Mathf.FloorToInt(iconCount / (float)rowCount) - 1, 1, int.MaxValue);
					break;
				case GridLayoutGroup.Constraint.FixedRowCount:
					columnCount = Mathf.Clamp(Container.constraintCount - 1, 1, int.MaxValue);
					rowCount = Mathf.Clamp(Mathf.FloorToInt(iconCount / (float)columnCount), 1, int.MaxValue);
					break;
				default:
					return;
			}

			var column = inIcon.IconIndex % rowCount;
			var row = inIcon.IconIndex / rowCount;
			
			ScrollRect.horizontalNormalizedPosition = Mathf.Clamp(column / (float)rowCount, 0, 1);
			ScrollRect.verticalNormalizedPosition = Mathf.Clamp(1 - row / (float)columnCount, 0, 1);
		}
		/// <summary>
		/// 將所有物件隱藏，不顯示。
		/// </summary>
		public void HideList()
		{
			GameObjectExtensions.GetComponentsInChildren(Container.gameObject, IconPrefab, 0);
		}
	}
}
