/*
 * Starts the ingredient at index id: once play is set, the next Update activates it and calls Go
 * on its IngredientContoller with this manager's start, screen position, camera distance and
 * speed.
 */
using UnityEngine;

public class IngredientsManager : MonoBehaviour {

	public Transform[] Ingredients;
	public Transform InUsing;
	
	public int id= 0;
	public bool play = false;

	private GameObject selectedIngredient;
	
	public Vector2 screenPosition = Vector2.zero;
	public float distanceFromCamera = 5;
	public Vector3 startPosition = Vector3.zero;
	
	public float speed = 0.3f;
	
	// Update is called once per frame
	void Update () {
		if(play)
		{
			PlaySelectedGredient();
		}
		
	}
	
	
	private void PlaySelectedGredient()
	{
		// id must be a valid index into Ingredients.
		selectedIngredient = Ingredients[id].gameObject;
		
		selectedIngredient.active = true;
		selectedIngredient.gameObject.GetComponent<IngredientContoller>().Go(startPosition, screenPosition, distanceFromCamera, speed);
		// Cleared so each request starts the ingredient only once.
		play = false;
	}
	
	/// <summary>
	/// Only sets fields; the ingredient starts on the next Update.
	/// </summary>
	private void PlayIngredient(int index, Vector3 spawnPos)
	{
		id = index;
		play = true;
		startPosition = spawnPos;
	}
}
