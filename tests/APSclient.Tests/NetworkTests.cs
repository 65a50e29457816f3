/*
 * Tests HttpsClient against running servers. They check that network time stays within a minute of
 * the local clock, and that tokens are fetched for types 0 and 1. They also check that a failed
 * request clears the maker token and that the extract helpers return null for null or missing
 * keys.
 */
using System;
using Xunit;

// These run against the stand-in servers that stubs/start starts.
public class NetworkTests
{
    [Fact]
    public void NetworkTimeFollowsTheClock()
    {
        // The difference between network and local seconds must lie within plus or minus 60.
        Assert.InRange(HttpsClient.GetCurrentUTCTimeStamp() - HttpsClient.GetCurrentTimestampInSeconds(), -60, 60);
        Assert.NotNull(HttpsClient.ExtractKeyString(HttpsClient.PostGetNetworkTime(), "unixtime"));
    }

    [Fact]
    public void TokensAreFetchedAndAFailedRequestClearsThem()
    {
        string answer = new HttpsClient().Post_token(Guid.NewGuid().ToString("N"), 0);
        Assert.NotNull(HttpsClient.IndexToken);
        Assert.Equal(HttpsClient.IndexToken, HttpsClient.ExtractAccessToken(answer));

        // Url is static, so this switch also applies to every request made after it.
        HttpsClient.Url = "http://127.0.0.1/deploy/maker";
        new HttpsClient().Post_token(Guid.NewGuid().ToString("N"), 1);
        Assert.NotNull(HttpsClient.MakerToken);
        HttpsClient.Url = "http://127.0.0.1/nothing";
        new HttpsClient().Post_token(Guid.NewGuid().ToString("N"), 1);
        // A request to a path with no answer sets MakerToken back to null.
        Assert.Null(HttpsClient.MakerToken);
    }

    [Fact]
    public void ExtractGivesNullForNullAndAbsentKeys()
    {
        // Null input and JSON without the key both give null.
        Assert.Null(HttpsClient.ExtractKeyString(null, "unixtime"));
        Assert.Null(HttpsClient.ExtractKeyString("{}", "unixtime"));
        Assert.Null(HttpsClient.ExtractAccessToken(null));
        Assert.Null(HttpsClient.ExtractAccessToken("{}"));
    }
}
