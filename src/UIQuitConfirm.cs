/*
 * Single quit dialog: the first instance becomes Instance and later ones destroy their object;
 * OnReceiveKey shows the hidden panel, OnClickYes quits the application and OnClickNo hides it.
 */
using UnityEngine;

public class UIQuitConfirm : MonoBehaviour {
	public static UIQuitConfirm Instance = null;

	public GameObject panel;
	public bool IsShowing
	{
		get
		{
			return panel != null && panel.activeSelf;
		}
	}
	void Awake()
	{
		
		if (Instance == null) 
		{
			Instance = this;
		}
		else if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		
		panel.SetActive(false);
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnClickYes( )
	{
		Application.Quit();
	}
	
	void OnClickNo()
	{
		panel.SetActive(false);
	}
	
	public void OnReceiveKey( KeyCode kc )
	{
		if( IsShowing )
			return;
		panel.SetActive(true);
	}
}
