/*
 * Pairs a scoring reason with signed points, so reason "Good shot" and score 120 print as "Good
 * shot +120".
 */
namespace Abstractions
{
    public class DamageScore
    {
        public readonly string reason;
        public readonly int score;

        public DamageScore(string reason, int score)
        {
            this.reason = reason;
            this.score = score;
        }

        /// <summary>
        /// The signed score, e.g. "+120" or "-40".
        /// </summary>
        public string text
        {
            // Zero counts as non-negative and reads "+0".
            get { return score >= 0 ? "+" + score : score.ToString(); }
        }

        public override string ToString()
        {
            return reason + " " + text;
        }
    }
}
