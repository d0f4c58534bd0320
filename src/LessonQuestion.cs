/*
 * Holds the question bank and hands out questions at random, never repeating the previous one when
 * more than one exists. Two editor context-menu commands maintain the bank. Import rebuilds it
 * from a tab-separated text file. Fix trims the text, replaces certain character pairs in the
 * question text, and logs entries whose answer is outside 1 to 3.
 */
using System.Collections.Generic;
using System.IO;
using RTLService;
using UnityEngine;

public class LessonQuestion : MonoBehaviour
{
	public Question[] QuestionsArray;
    public int AnswerReward = 20;

    /// <summary>
    /// -1 means no question has been given yet, so any index is accepted on the first draw.
    /// </summary>
    private int _lastQuestionIndex = -1;

    [ContextMenu("Import")]
    void Import()
    {
        List<Question> result=new List<Question>();

        using var reader = new StreamReader(@"C:\madrese\1.txt");
        while (!reader.EndOfStream)
        {
            string line = reader.ReadLine().Trim();
        // Lines that start with two commas or are longer than 100 characters are skipped.
        if(line.StartsWith(",,")||line.Length>100)continue;
        // Tab-separated: column 0 is the question, 1 to 3 the choices and 5 the answer; column 4
        // is not read. Rows with fewer than six columns are skipped.
        string[] columns = line.Split('\t');
        if(columns.Length<6)continue;
        Question q=new Question();
        q.context = columns[0];

            // Each run of the character tested below is replaced with the same number of
            // underscores; three in a row become '___'. A run at the very end of the text stays as
            // it is, because only a following different character closes it.
            int remPos=-1;
        for(int i=0;i<q.context.Length;++i)
        {
            if (q.context[i] == '؟')
            {
                if(remPos==-1)remPos=i;
            }
            else
            if(remPos!=-1)
            {
                int len = i- remPos;
                if (len == -1) { remPos = -1; continue; }
                string underscores=string.Empty;
                for (int j = 0; j < len; j++) { underscores += "_"; }
            q.context = q.context.Remove(remPos,len);
            q.context = q.context.Insert(remPos,underscores);
            remPos = -1;
            }
        }

            q.context = RTL.GetText(q.context,RTL.NumberFormat.RTLNumber);
            
        q.selections=new string[3];
        q.selections[0] = RTL.GetText(columns[1], RTL.NumberFormat.RTLNumber);
        q.selections[1] = RTL.GetText(columns[2], RTL.NumberFormat.RTLNumber);
        q.selections[2] = RTL.GetText(columns[3], RTL.NumberFormat.RTLNumber);

        q.IsInPersian = true;
            // Rows whose answer column is not an integer, or is above 3, are dropped. Zero and
            // negative answers are kept, and Fix reports them.
            if (!int.TryParse(columns[5], out q.answer)) continue;
        if(q.answer>3)continue;
        result.Add(q);
        }
        // Replaces the whole bank; questions from before are not kept.
        QuestionsArray = result.ToArray();

        Debug.Log("found " + result.Count + " eligible question(s)");
    }

    [ContextMenu("Fix")]
    void fix()
    {
        for (int i = 0; i < QuestionsArray.Length; i++)
        {
            QuestionsArray[i].context = QuestionsArray[i].context.Trim();
            QuestionsArray[i].context = QuestionsArray[i].context.Replace("؟ﺘ", "؟ﺖ");

            QuestionsArray[i].context = QuestionsArray[i].context.Replace("؟ﻳ", "؟ﻯ");
            QuestionsArray[i].context = QuestionsArray[i].context.Replace("؟ﻴ", "؟ﻰ");

            QuestionsArray[i].context = QuestionsArray[i].context.Replace("؟ﻫ", "؟ﻩ");
            QuestionsArray[i].context = QuestionsArray[i].context.Replace("؟ﻧ", "؟ﻥ");
            QuestionsArray[i].context = QuestionsArray[i].context.Replace("؟ﻬ", "؟ﻪ");


            for (int j = 0; j < QuestionsArray[i].selections.Length; j++)
            {
                QuestionsArray[i].selections[j] = QuestionsArray[i].selections[j].Trim();
            }
            
            // Answers are 1-based choice numbers, so only 1 to 3 match a button.
            if(QuestionsArray[i].answer < 1 || QuestionsArray[i].answer > 3)
            {
                Debug.LogError("Question " + i + " has no answer [" + QuestionsArray[i].context.Trim() + "]");
            }
        }

        Debug.Log("Fixed");
    }
	public Question GetQuestions()
	{
	    int indx;


	    // Draws again while the index equals the previous one. With one question that question is
	    // returned every time. With an empty array, Range returns 0 and the access fails.
	    do
	    {
	        indx = UnityEngine.Random.Range(0, QuestionsArray.Length);
	    } while (_lastQuestionIndex == indx && QuestionsArray.Length > 1);

	    _lastQuestionIndex = indx;

	    return QuestionsArray[indx];
	}
}
