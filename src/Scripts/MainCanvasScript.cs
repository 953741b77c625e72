using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MINELIX.LanguageArts.Scripts
{
	public class MainCanvasScript : MonoBehaviour
	{

		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
		}
	}
}
