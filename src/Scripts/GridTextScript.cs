/*
 * Passes each click on a grid text element, together with its game object and assigned pawn, to
 * the grid controller found at start.
 */
using MINELIX.LanguageArts.GridModel;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MINELIX.LanguageArts.Scripts
{
	public class GridTextScript : MonoBehaviour, IPointerClickHandler
	{
        private GridControllerScript GridController { get; set; }
		internal Pawn Pawn { get; set; }
		internal int Row { get; set; }
		internal int Column { get; set; }

		public GridTextScript():base()
		{
			// Row and column start at -1 until they are assigned.
			this.Row = -1;
			this.Column = -1;
		}

		public void OnPointerClick(PointerEventData ev)
		{
			
			// Row and Column are not passed on; the controller receives only the game object and
			// the pawn.
			this.GridController.HandlePawnClick(this.gameObject, this.Pawn);
		}

		// Use this for initialization
		void Start()
		{
            this.GridController = FindObjectOfType<GridControllerScript>();
		}

        // Update is called once per frame
        void Update()
		{
		}
	}
}
