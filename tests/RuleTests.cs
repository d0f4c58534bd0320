/*
 * Checks two rules straight on components, without the scene: how GameHud.BreakIntoLines wraps
 * text and how LessonQuestion.GetQuestions draws questions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, where a fault could hide.
public class RuleTests
{
    [Fact]
    public void BreakIntoLines_wraps_each_paragraph_last_piece_first_and_keeps_unbreakable_text_whole()
    {
        int lines;
        // At width 10 the first paragraph splits into aaaa, bbbb cccc and dddd eeee, output last
        // piece first. The empty line adds nothing, the 13-letter word stays whole, each line ends
        // with a newline, and four lines are counted.
        string text = GameHud.BreakIntoLines("aaaa bbbb cccc dddd eeee\n\nddddddddddddd", 10, out lines);
        Assert.Equal("dddd eeee\nbbbb cccc\naaaa\nddddddddddddd\n", text);
        Assert.Equal(4, lines);
    }

    [Fact]
    public void GetQuestions_never_draws_the_same_question_twice_in_a_row_unless_there_is_only_one()
    {
        LessonQuestion lesson = new GameObject("Lesson").AddComponent<LessonQuestion>();
        lesson.QuestionsArray = new[] { new Question(), new Question(), new Question() };
        // Sixty draws from three questions never repeat back to back and reach all three.
        Question[] drawn = Enumerable.Range(0, 60).Select(i => lesson.GetQuestions()).ToArray();
        for (int i = 1; i < drawn.Length; i++)
            Assert.NotSame(drawn[i - 1], drawn[i]);
        Assert.Equal(3, drawn.Distinct().Count());

        lesson.QuestionsArray = new[] { lesson.QuestionsArray[0] };
        Assert.Same(lesson.QuestionsArray[0], lesson.GetQuestions());
        Assert.Same(lesson.QuestionsArray[0], lesson.GetQuestions());
    }
}
