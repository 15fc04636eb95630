/*
 * Keeps a ten-entry high-score table ordered from highest score down, with equal scores ordered by
 * earlier date first. The constructor seeds ten placeholder entries scoring 100 down to 10.
 * AddScore lets a new score in only when it beats the lowest, then drops the lowest, and GetScores
 * hands out a copy of the current order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using TelneRia.Engine;


namespace AngryBarry
{
    [Serializable]
    public struct GameScore
    {
	    public int Score;//score
	    public string Name;//player name
	    public DateTime Date;//date
        public GameScore(string mName, int mScore, DateTime mDate)
        {
            Name = mName;
            Score = mScore;
            Date = mDate;
        }
    }

    public class ScoreBoard
    {
        /// <summary>
        /// Capacity 11 covers the ten entries plus the one briefly added in AddScore before the
        /// lowest is removed.
        /// </summary>
        List<GameScore> mScoreTable;//SCORES
        public bool mHighlight = false;

        public ScoreBoard()
        {
            mScoreTable = new List<GameScore>(11);
            
            // Dates of 0 to 9 ticks give the seed entries distinct dates, all older than any score
            // added later.
            mScoreTable.Add(new GameScore("Omar Little", 100, new DateTime(0)));
            mScoreTable.Add(new GameScore("Stringer Bell", 90, new DateTime(1)));
            mScoreTable.Add(new GameScore("Anton 'Stinkum' Artis", 80, new DateTime(2)));
            mScoreTable.Add(new GameScore("Frank Sobotka", 70, new DateTime(3)));
            mScoreTable.Add(new GameScore("'Proposition' Joe Stewart", 60, new DateTime(4)));
            mScoreTable.Add(new GameScore("D'Angelo Barksdale", 50, new DateTime(5)));
            mScoreTable.Add(new GameScore("Johnny Weeks", 40, new DateTime(6)));
            mScoreTable.Add(new GameScore("Melvin 'Cheese' Wagstaff", 30, new DateTime(7)));
            mScoreTable.Add(new GameScore("Wendell 'Orlando' Blocker", 20, new DateTime(8)));
            mScoreTable.Add(new GameScore("Preston 'Bodie' Broadus", 10, new DateTime(9)));
        }

        public bool AddScore(string mName, int mScore)
        {


            // Sorting first makes the last entry the lowest, even after SetScore has put entries
            // out of order.
            mScoreTable.Sort(ScoreComparison);
            
            mHighlight = false;
            // Strictly greater: with a lowest score of 10, a score of 10 is refused, while 55 goes
            // in and the 10 drops out after the second sort.
            if (mScoreTable[mScoreTable.Count - 1].Score < mScore)
            {
                GameScore mGS = new GameScore(mName, mScore, System.DateTime.Now);
                mScoreTable.Add(mGS);
                mScoreTable.Sort(ScoreComparison);
                mScoreTable.RemoveAt(mScoreTable.Count - 1);
                // Set only when the score went in; every call clears it first, refused ones
                // included.
                mHighlight = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Higher scores sort first; on equal scores the earlier date sorts first.
        /// </summary>
        private static int ScoreComparison(GameScore a, GameScore b)
        {
            if (a.Score > b.Score)
            {
                return -1;
            }
            else if (a.Score < b.Score)
            {
                return 1;
            }
            //earlier date are greater than later dates
            if (a.Date > b.Date) 
            {
                return 1;
            }
            else if (a.Date < b.Date)
            {
                return -1;
            }
            return 0;
        }

        public void SetScore(GameScore score, int position)
        {
            // Replaces the entry without re-sorting; position must lie within the table, and the
            // order is restored by the next AddScore.
            mScoreTable[position] = score;
        }

        public GameScore[] GetScores()
        {
            // GameScore is a struct and ToArray builds a new array, so callers cannot change the
            // table through the result.
            return mScoreTable.ToArray();
        }
    }
}
