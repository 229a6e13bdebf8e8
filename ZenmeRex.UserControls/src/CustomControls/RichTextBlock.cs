/*
 * Turns [b]...[/b] markers in Text into bold inlines each time the render size changes, clearing
 * Text and rebuilding the content from what it held.
 */
using DevExpress.Mvvm.UI.Interactivity;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ZenmeRex.UserControls.CustomControls
{
    /// <summary>
    /// Class to be able to bold,italic or underline text in a text block
    /// </summary>
    public class RichTextBlock : TextBlock
    {
        const string syntaxOpenValue = "[b]";
        const string syntaxCloseValue = "[/b]";
        const int defaultIndex = -1;
        const int nextIndexPosition = 3;
        const int nextIndexToRemove = 4;
        const int zero = 0;
        protected override void OnRenderSizeChanged(System.Windows.SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            RenderRichElements();
        }

        private void RenderRichElements()
        {
            var text = Text;
            Text = string.Empty;
            int firstIndex;
            int secondIndex = defaultIndex;
            // Each pass emits the text before the first [b] as a plain run and the text between it
            // and the first [/b] as bold, then drops everything up to the end of that [/b]. For
            // example, "a[b]x[/b]c" yields "a", bold "x", and leaves "c".
            while (text.Contains(syntaxOpenValue))
            {
                firstIndex = text.IndexOf(syntaxOpenValue, System.StringComparison.InvariantCulture);

                secondIndex = text.IndexOf(syntaxCloseValue, System.StringComparison.InvariantCulture);
                // A [b] without a closing [/b] stops the loop, and the rest, markers included, is
                // added as plain text.
                if (secondIndex == defaultIndex)
                {
                    break;
                }

                Inlines.Add(new Run(text.Substring(0, firstIndex)));
                Inlines.Add(new Bold(new Run(text.Substring(firstIndex + nextIndexPosition, secondIndex - (firstIndex + nextIndexPosition)))));

                text = text.Replace(text.Substring(0, secondIndex + nextIndexToRemove), "");
            }

            // Trailing text is added whenever any remains.
            if (text.Length > zero)
            {
                Inlines.Add(new Run(text));
            }
        }
    }
}
