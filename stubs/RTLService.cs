// Replacement for RTLService, written from its caller (LessonQuestion.Import): turns Persian text
// into the form that Unity's Text shows right to left. Each Persian/Arabic letter takes its
// presentation form (isolated, final, initial, medial) from whether its neighbours join, the line
// is reversed, and with RTLNumber the digits 0-9 become Persian digits that still read left to
// right.
using System.Collections.Generic;
using System.Text;

namespace RTLService
{
    public static class RTL
    {
        public enum NumberFormat
        {
            RTLNumber,
        }

        // Forms in the order isolated, final, initial, medial; letters that join only the letter
        // before them have two, hamza one.
        private static Dictionary<char, char[]> _forms = new Dictionary<char, char[]>();

        static RTL()
        {
            // Arabic Presentation Forms-B holds these letters' forms one after another from U+FE80.
            const string letters = "ءآأؤإئابةتثجحخدذرزسشصضطظعغفقكلمنهوىي";
            const string formCounts = "122224242444442222444444444444444224";
            int code = 0xFE80;
            for (int i = 0; i < letters.Length; i++)
            {
                AddForms(letters[i], code, formCounts[i] - '0');
                code += formCounts[i] - '0';
            }
            AddForms('پ', 0xFB56, 4);
            AddForms('چ', 0xFB7A, 4);
            AddForms('ژ', 0xFB8A, 2);
            AddForms('ک', 0xFB8E, 4);
            AddForms('گ', 0xFB92, 4);
            // The Persian yeh is dotless when it stands alone or ends a word.
            _forms['ی'] = new[] { '\uFEEF', '\uFEF0', '\uFEF3', '\uFEF4' };
        }

        private static void AddForms(char letter, int firstCode, int count)
        {
            char[] forms = new char[count];
            for (int i = 0; i < count; i++)
                forms[i] = (char)(firstCode + i);
            _forms[letter] = forms;
        }

        private static int FormCount(string text, int index)
        {
            char[] forms;
            return index >= 0 && index < text.Length && _forms.TryGetValue(text[index], out forms) ? forms.Length : 0;
        }

        public static string GetText(string text, NumberFormat numberFormat)
        {
            StringBuilder shaped = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                int count = FormCount(text, i);
                if (count == 0)
                {
                    char c = text[i];
                    shaped.Append(numberFormat == NumberFormat.RTLNumber && c >= '0' && c <= '9' ? (char)('۰' + c - '0') : c);
                    continue;
                }
                bool joinsBefore = count >= 2 && FormCount(text, i - 1) == 4;
                bool joinsAfter = count == 4 && FormCount(text, i + 1) >= 2;
                shaped.Append(_forms[text[i]][joinsBefore ? (joinsAfter ? 3 : 1) : (joinsAfter ? 2 : 0)]);
            }

            // Reversed, but for runs of digits, which keep their order.
            StringBuilder reversed = new StringBuilder();
            for (int end = shaped.Length - 1; end >= 0; end--)
            {
                int start = end;
                while (start > 0 && char.IsDigit(shaped[end]) && char.IsDigit(shaped[start - 1]))
                    start--;
                reversed.Append(shaped.ToString(start, end - start + 1));
                end = start;
            }
            return reversed.ToString();
        }
    }
}
