/*
 * Shows a value as coloured text with a sign: a loss is red with a minus, a gain is green, gold is
 * yellow and gems are cyan.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageText : MonoBehaviour {

	public Text text;

	public void SetText(float value, bool lose, bool gold = false, bool gems = false){
		// Negative values are flipped so the sign comes only from the prefix.
		if(value < 0){
			value *= -1;
		}
		if(lose){
			text.color = Color.red;
		text.text = "-" + value;
		}
		
		else if(!lose && !gold && !gems){
			text.color = Color.green;
			text.text = "+" + value;
		}
		else if(gold && !gems){
			text.color = Color.yellow;
			text.text = "+" + value;
		}

		else if(!gold && gems){
			text.color = Color.cyan;
			text.text = "+" + value;
		}
	}
}
