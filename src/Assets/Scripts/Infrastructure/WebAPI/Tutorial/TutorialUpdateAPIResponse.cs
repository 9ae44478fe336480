/*
 * The top-level tutorial/update reply. Its tutorial key parses into a TutorialResponse.
 */
namespace Allavo.Infrastructure.WebAPI.Tutorial
{
	using System;
	using Allavo.Domain.Core;
	using Allavo.Infrastructure.WebAPI.Tutorial;

	[Serializable]
	public class TutorialUpdateAPIResponse : JsonModel
	{
		public TutorialResponse tutorial;
	}
}
