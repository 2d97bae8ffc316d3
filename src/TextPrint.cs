using UnityEngine;

/// <summary>
/// Writes text into a TextMesh, wrapped at lineLength characters. In the text "@b" starts bold and
/// "@n" ends it (TextMesh rich text); the markers do not count toward the line length.
/// </summary>
[System.Serializable]
public class TextPrint : MonoBehaviour
{
	public TextMesh 	myText;
	public int 			lineLength 		= 40;

	public virtual void printText(string whatText)
	{
		string printed = string.Empty;
		string line = string.Empty;
		string word = string.Empty;
		int lineCount = 0;
		int wordCount = 0;
		bool bold = false;
		for (int i = 0; i <= whatText.Length; i++)
		{
			if (i < whatText.Length && whatText[i] == '@' && i + 1 < whatText.Length && (whatText[i + 1] == 'b' || whatText[i + 1] == 'n'))
			{
				if (whatText[i + 1] == 'b' && !bold)
					word = word + "<b>";
				else if (whatText[i + 1] == 'n' && bold)
					word = word + "</b>";
				bold = whatText[i + 1] == 'b';
				i++;
			}
			else if (i == whatText.Length || whatText[i] == ' ')
			{
				// A word that would run past the line starts the next line; the spaces before it
				// are dropped.
				if (lineCount > 0 && wordCount > 0 && lineCount + wordCount > lineLength)
				{
					printed = printed + line.TrimEnd(' ') + "\n";
					line = string.Empty;
					lineCount = 0;
				}
				line = line + word;
				lineCount += wordCount;
				word = string.Empty;
				wordCount = 0;
				if (i < whatText.Length && lineCount > 0)
				{
					line = line + " ";
					lineCount++;
				}
			}
			else
			{
				word = word + whatText[i];
				wordCount++;
			}
		}
		if (bold)
			line = line + "</b>";
		myText.text = printed + line;
	}
}
