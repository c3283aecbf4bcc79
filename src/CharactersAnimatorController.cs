/*
 * Drives one character's Animator through bool parameters and plays its voice and checkout clips,
 * with each method's behaviour chosen by characterType. Awake caches the Animator, and every other
 * method relies on that having run first. randomAction and randomObligatoryAction always call
 * backToIdle before anything else, so they start from cleared flags and then at most turn on one
 * state at random. beep adds a random amount to the shared price on PlaygroundController and
 * writes the new total to its screen text.
 */
using System;
using UnityEngine;


public class CharactersAnimatorController : MonoBehaviour
{
	/// <summary>
	/// Filled in Awake from the same GameObject; every SetBool call below throws if no Animator is
	/// attached.
	/// </summary>
	public Animator animator { get; set;}

	/// <summary>
	/// Selects the branch taken in randomAction, randomObligatoryAction, backToIdle and laughter.
	/// </summary>
	public  Character characterType;

	public enum Character {Peppa,Dad,George,Mom,Cashier,CgeckOut,PayedGUI};


	public AudioClip CheckOutAudioclip;


	public AudioClip laughterAudioclip;
	public AudioClip gruntingAudioclip;

	//peppa audio--------------------
	public AudioClip thisWayAudioclip;


	void Awake()
	{
		animator = GetComponent<Animator>();
	}

	//call by animation events
	public void beep ()
	{
		AudioController.PlayStream( GameManager.Instance.environmentAudioSource,
		                           CheckOutAudioclip );
		// The integer Range excludes its maximum, so each beep adds 3 to 9; for example a price of
		// 12 plus a roll of 5 shows 17.
		PlaygroundController.Instance.price+= UnityEngine.Random.Range(3,10);

		PlaygroundController.Instance.ScreenPriceMesh.text = PlaygroundController.Instance.price.ToString();
	}

	//PEPPA
	public void peppaThisWay ()
	{
		AudioController.PlayStream( GameManager.Instance.peppaAudioSource,
		                           thisWayAudioclip );
	}

	public void randomObligatoryAction() {
		backToIdle ();
		animator.SetBool ("isJumping", false);
		switch (characterType)
		{
		case Character.Dad:
		case Character.George:
			// Range(0,2) gives 0 or 1, so half the calls stay idle and half turn isLaughing on.
			int randomAnimationIndexDad = UnityEngine.Random.Range(0,2);
			switch (randomAnimationIndexDad )
			{

			//animations are set false
			case 0:
				break;

			case 1:
				animator.SetBool ("isLaughing",true);
				break;

				

			}
			
			break;
			
			
		}

	}

	public void randomAction()
	{
		backToIdle ();
		switch (characterType)
		{

		case Character.Peppa:
			// Values run 0 to 11 and only 5 (thisWay) and 7 (laughing) change anything, so each
			// has a 1 in 12 chance and otherwise the character stays idle.
			int randomAnimationIndexPeppa = UnityEngine.Random.Range(0,12);
			if (randomAnimationIndexPeppa == 5)
			{

				animator.SetBool ("thisWay",true);
				animator.SetBool ("isGrunting",false);
				animator.SetBool ("isLaughing",false);

			}

			if (randomAnimationIndexPeppa == 7)
			{

				animator.SetBool ("thisWay",false);
				animator.SetBool ("isGrunting",false);
				animator.SetBool ("isLaughing",true);

			}

			break;
		case Character.Dad:

		case Character.George:

			// Values run 0 to 14 and only 1 sets isLaughing, so about one call in fifteen makes
			// Dad or George laugh.
			int randomAnimationIndexDad = UnityEngine.Random.Range(0,15);
			switch (randomAnimationIndexDad )
			{

				//animations are set false
			case 0:
				break;

			case 1:
				animator.SetBool ("isLaughing",true);
				break;

			}

			break;

			
		case Character.Mom:
			
			break;
			

			
		
		
		}
	}

	public void grunt()
	{
	}



	public void backToIdle()
	{
		// Each case clears only the parameters that character's Animator uses; Mom and
		// Character.CgeckOut change nothing.
		switch (characterType)
		{
			
		case Character.Peppa:
			
			animator.SetBool ("isGrunting",false);
			animator.SetBool ("isLaughing",false);
			animator.SetBool ("thisWay",false);
			break;

		case Character.Dad:
			
			animator.SetBool ("isLaughing",false);
			animator.SetBool ("isGrunting",false);
			animator.SetBool ("isJumping",false);
			break;

		case Character.George:
			
			animator.SetBool ("isGrunting",false);
			animator.SetBool ("isLaughing",false);
			animator.SetBool ("isJumping",false);
			break;

		case Character.Mom:

			
			break;

		case Character.Cashier:
			
			animator.SetBool ("ButtonPress",false);
			animator.SetBool ("PlateOut",false);
			break;

		case Character.PayedGUI:
			
			animator.SetBool ("TooMuch",false);
			break;

			
		}
	}

	public void plateOut()
	{
		// backToIdle later clears PlateOut for Character.Cashier.
		animator.SetBool ("PlateOut",true);
		animator.SetBool ("GetReady",false);
	}

	public void stand()
	{
		// Raises isStand and clears the action flags set by randomAction and jump.
		animator.SetBool ("isStand",true);
		animator.SetBool ("isGrunting",false);
		animator.SetBool ("isLaughing",false);
		animator.SetBool ("isJumping",false);
	}



	//Dad George PEPPA
	public void laughter()
	{
		// The audio source follows characterType; any other type plays nothing.
		switch (characterType)
		{
		case Character.Dad:
			AudioController.PlayStream( GameManager.Instance.dadAudioSource,
			                           laughterAudioclip );
			break;
		case Character.Peppa:
			AudioController.PlayStream( GameManager.Instance.peppaAudioSource,
			                           laughterAudioclip );
			break;
		case Character.George:
			AudioController.PlayStream( GameManager.Instance.georgeAudioSource,
			                           laughterAudioclip );
			break;


		}

	}

	// George ----------
	public void jump()
	{
		// Nothing here clears isJumping; backToIdle or stand turn it off again.
		animator.SetBool ("isJumping",true);
	}

}
