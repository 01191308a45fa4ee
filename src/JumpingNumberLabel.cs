using UnityEngine;

/// <summary>
/// Write one number
/// </summary>
[AddComponentMenu("NGUI/Tween/JumpingNumber")]
public class JumpingNumberLabel : UITweener
{
	public int ToNumber
	{
		get
		{
			return to;
		}
		set
		{
			to = value;
			
			// Digit count must be refreshed whenever the target changes, since OnUpdate uses it.
			calculateDigits(to);
		}
	}
	private int to;
	UILabel label;
	
	
	void Awake()
	{
		label = gameObject.GetComponent<UILabel>();		
	}

	private int digits = 1;
	private float digitInterval = 1;
	
	
	protected override void OnUpdate (float factor, bool isFinished)
	{
		if(Time.realtimeSinceStartup >= mStartTime)
		{
			// if start with 0, just end it.
			if(to == 0 && !isFinished)
			{
				GotoEnd();
				return;
			}
		}
		
		// possibly, label will be destroied before jumping complete.
		if(label == null)
			return;
		
		if(factor >= 1f)
		{
			label.text = to.ToString();
			return;
		}
		if(factor <= 0f)
		{
			// A blank space is shown before the tween starts.
			label.text = " ";
			return;
		}
				
		// Each digit settles over an equal share of the tween, e.g. to=345 has 3 digits, so at
		// factor 0.5 one digit is fixed.
		int activeDigit = Mathf.FloorToInt(factor / digitInterval);
		if(activeDigit > digits)
		{
			 activeDigit = digits;
		}
		
		int stayNumber = to % GetPow10(activeDigit);
		
		// add random number in activeDigit to digits
		stayNumber = stayNumber + Random.Range(1, 10) * GetPow10(activeDigit);
		
		label.text = stayNumber.ToString();
		
	}
	
	public static JumpingNumberLabel Begin (GameObject go, float duration, int toNumber1)
	{
		JumpingNumberLabel comp = UITweener.Begin<JumpingNumberLabel>(go, duration);
		
		comp.ToNumber = toNumber1;
		
		
		// A zero or negative duration sets the final number right away and disables the tween.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
	
	int GetPow10(int pow)
	{
		int n = 1;
		// Cycle while we have power left
		for (int i=0; i<pow; i++)
		{
			// Multiply for each power left, 10^2 = 10 * 10
			n *= 10;
		}
		return n;
	}
	
	void calculateDigits(int number)
	{
		digits = 1;
		// Negative numbers count as one digit.
		while(number >= 10)
		{
			number /= 10;
			digits ++;
		}
		
		digitInterval = 1.0f / digits;
	}
}
