/*
 * Finds the scene's GameState component on first access and caches it statically.
 */
using UnityEngine;

public class GameState : StateMachine
{
	private static GameState s_instance = null;
	public static GameState Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameState state = null;
				UnityEngine.Object[] tObjectArr = GameObject.FindSceneObjectsOfType(typeof(GameObject));
				GameObject[] objArray = tObjectArr as GameObject[];
				if (objArray != null)
				{
					foreach( GameObject gameObj in objArray)
					{
						state = gameObj.GetComponent<GameState>();
						// Overwritten per object until one has the component; if none does, it
						// stays null and the next access searches again.
						s_instance = state;
						if (s_instance != null)
						{
							break;
						}
					}
				}
			}

			return s_instance;
		}
		
	}
}
