/*
 * Gives the listed materials consecutive render queue values from initRenderQueuePosition at
 * Awake; null entries use no slot, so [a, null, b] gives 1000 and 1001.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialRenderQueue : MonoBehaviour 
{
	public List<Material> materialList;
	public int initRenderQueuePosition = 1000;

	void Awake()
	{
		useGUILayout = false;
		
		int l_iMaterialRenderQueuePosition = initRenderQueuePosition;
		
		foreach(Material m in materialList)
		{
			if(m!=null)
			{
				m.renderQueue = l_iMaterialRenderQueuePosition;
				l_iMaterialRenderQueuePosition++;
			}
		}
	}
}
