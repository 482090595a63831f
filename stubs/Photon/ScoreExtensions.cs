// Stand-in for PUN classic's player score extension: a player's score is its "score" property, 0 while unset.
public static class ScoreExtensions
{
    public static int GetScore(this PhotonPlayer player) => player.CustomProperties["score"] is int score ? score : 0;
}
