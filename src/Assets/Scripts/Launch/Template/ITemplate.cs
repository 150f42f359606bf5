/*
 * Row contract: TemplateDict casts each row to this for its key and Init.
 */
using UnityEngine;

namespace Assets.Scripts.Launch.Template
{
	internal interface ITemplate<T>
	{
		T GetKey();

		void Init();
	}
}
