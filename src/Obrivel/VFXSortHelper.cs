using System.Collections.Generic;
using UnityEngine;

namespace Obrivel
{
	/// <summary>
	/// 特效排序组件
	/// </summary>
	public class VFXSortHelper : MonoBehaviour 
	{
		/// <summary>
		/// 排序层级数
		/// </summary>
		public int sortingOrder;

		/// <summary>
		/// 渲染层
		/// </summary>
		public string sortingLayer = "SkillVFX";

		/// <summary>
		/// 原始渲染层容器
		/// </summary>
		readonly List<Renderer> _allRenderers = new List<Renderer>();

		/// <summary>
		/// 原始顺序容器
		/// </summary>
		readonly List<int> _allSortingOrders = new List<int>();

		/// <summary>
		/// 激活
		/// </summary>
		void Awake()
		{
			GetAllRenderers();
		}

		/// <summary>
		/// 设置渲染层
		/// </summary>
		void SetRenderingLayerProperties()
		{
			for (int i = 0; i < _allRenderers.Count; i++)
			{
				_allRenderers[i].sortingLayerName = sortingLayer;
				// Each renderer keeps its own authored order as an offset: base 100 plus an
				// original 2 gives 102.
				_allRenderers[i].sortingOrder = sortingOrder + _allSortingOrders[i];

				// 特效层
				_allRenderers[i].gameObject.layer = gameObject.layer;
			}
		}

		/// <summary>
		/// 更新渲染顺序
		/// </summary>
		/// <param name="_sortingLayer"></param>
		/// <param name="_sortingOrder"></param>
		/// <param name="inLayerId"></param>
		public void UpdateSortingLayer(string _sortingLayer, int _sortingOrder, int inLayerId)
		{
			// 特效层
			gameObject.layer = inLayerId;

			// 渲染层
			sortingLayer = _sortingLayer;

			// 层级
			sortingOrder = _sortingOrder;

			SetRenderingLayerProperties();
		}

		/// <summary>
		/// 获取组件
		/// </summary>
		void GetAllRenderers()
		{
			ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
			foreach (var p in particleSystems)
			{
				// Assumes every particle system carries a Renderer; a missing one would fail when
				// its order is read.
				Renderer renderer = p.GetComponent<Renderer>();
				_allRenderers.Add(renderer);
				_allSortingOrders.Add(renderer.sortingOrder);
			}
		}
	}
}
