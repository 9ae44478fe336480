/*
 * Runs the domain lookup API against the stub server and passes its answer to
 * ApplicationConfig.SetDomain, after first clearing the config to nulls. The lookup address comes
 * from the ALLAVO_DOMAIN_URL environment variable, which the finally block clears so later tests
 * do not inherit it. The request must carry user_id 0, and the app, html and resource URLs and
 * file list version must come back from the stub.
 */
using System;
using System.Linq;
using Allavo;
using Allavo.Infrastructure.WebAPI.Domain;
using GameServer;
using UnityEngine;
using Xunit;

public class DomainGetApiTests
{
	[Fact]
	public void DomainGetSentToTheSettingFillsApplicationConfig()
	{
		FrameStepper.Reset();
		using var server = new StubServer();
		ApplicationConfig.SetDomain(null, null, null, null, null);
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", server.DomainUrl);
		try
		{
			var api = new DomainGetAPI();
			api.Request(new DomainGetAPIRequest(), r => ApplicationConfig.SetDomain(r.appServerUrl, r.htmlServerUrl, r.resServerUrl, r.filelistVersion, r.storeUrl));
			Assert.True(FrameStepper.RunUntil(() => api.IsCompleted, 600));
		}
		finally
		{
			Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", null);
		}
		Assert.Equal("0", server.Received("domain/get").Single().Headers["user_id"]);
		Assert.Equal(server.Url + "app/", ApplicationConfig.GetApplicationServerURL());
		Assert.Equal(server.Url + "html/", ApplicationConfig.GetApplicationServerHtmlURL());
		Assert.Equal(server.Url + "res/", ApplicationConfig.GetResourceServerURL());
		Assert.Equal("1", ApplicationConfig.GetFileListVersion());
	}
}
