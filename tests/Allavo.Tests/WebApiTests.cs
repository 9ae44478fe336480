/*
 * Sends WebAPI requests to a StubServer and checks both their sent form and their parsed answers.
 * A friend accept request made after registering is checked as the server received it. A server
 * error shows an alert, and its OK button sends the request again. Each test sets up its own
 * server and domain and resets FrameStepper on both ends.
 */
using System;
using System.Linq;
using Allavo;
using Allavo.Infrastructure.WebAPI.Friend;
using Allavo.Infrastructure.WebAPI.User;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WebApiTests : IDisposable
{
	private readonly StubServer _server = new StubServer();

	public WebApiTests()
	{
		FrameStepper.Reset();
		ApplicationConfig.SetDomain(_server.Url + "app/", _server.Url + "html/", _server.Url + "res/", "1", "");
	}

	public void Dispose() { _server.Dispose(); FrameStepper.Reset(); }

	/// <summary>
	/// Returns the API object so that the caller can poll IsCompleted while frames are stepped.
	/// </summary>
	private FriendAcceptAPI Accept(int viewId, Action<FriendAcceptAPIResponse> callback)
	{
		var api = new FriendAcceptAPI();
		api.Request(new FriendAcceptAPIRequest { viewId = viewId }, callback);
		return api;
	}

	[Fact]
	public void FriendAcceptRoundTripWithTheUsersKey()
	{
		var register = new UserRegisterAPI();
		register.Request(new UserRegisterAPIRequest(), r =>
		{
			// The register answer's ID, key and IV are saved under the PlayerPrefsKey names that
			// later requests use.
			PlayerPrefs.SetInt(PlayerPrefsKey.UserId, r.user.userId);
			PlayerPrefs.SetString(PlayerPrefsKey.CryptKey, r.userAuth.key);
			PlayerPrefs.SetString(PlayerPrefsKey.CryptIV, r.userAuth.iv);
		});
		Assert.True(FrameStepper.RunUntil(() => register.IsCompleted, 600));

		FriendAcceptAPIResponse answer = null;
		var api = Accept(100001002, r => answer = r);
		Assert.True(FrameStepper.RunUntil(() => api.IsCompleted, 600));

		var request = _server.Received("friend/accept").Single();
		// The raw body lacks the field name while the stub's decoded Json has it, so the payload
		// is not sent in plain form.
		Assert.DoesNotContain("viewId", request.Body);
		Assert.Contains("\"viewId\":100001002", request.Json);
		Assert.Equal(1002, answer.friends[0].friendUserId);
		Assert.Equal(100001002, answer.friendUsers[0].viewId);
	}

	[Fact]
	public void FailedRequestAsksAndRetries()
	{
		// Answers with status 500 and no body until ClearAnswer.
		_server.SetAnswer("friend/accept", null, 500);
		FriendAcceptAPIResponse answer = null;
		var api = Accept(7, r => answer = r);

		AlertViewController alert = null;
		Assert.True(FrameStepper.RunUntil(() => (alert = UnityEngine.Object.FindObjectOfType<AlertViewController>()) != null, 600));
		// The request stays open while the alert waits for the user.
		Assert.False(api.IsCompleted);
		Assert.Equal("通信エラー", alert.GetComponentsInChildren<Text>()[0].text);

		// The answer is cleared before OK, so the resent request gets a normal reply.
		_server.ClearAnswer("friend/accept");
		alert.transform.Find("_okButton").GetComponent<Button>().onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => api.IsCompleted, 600));

		var received = _server.Received("friend/accept");
		Assert.Equal(2, received.Length);
		// The second request carries retry count "1" in its headers.
		Assert.Equal("1", received[1].Headers["user_retry_count"]);
		Assert.Equal(1002, answer.friends[0].friendUserId);
	}
}
