/*
 * Adds group and tag sequences to the person record, storing them as passed. HasTags reports
 * whether the tag sequence contains any element.
 */
using System.Collections.Generic;
using System.Linq;
namespace Gardalor.Common
{
	public class PersonInfoDetailed : PersonInfo
  {
    private readonly IEnumerable<string> _groups;

    private readonly IEnumerable<string> _tags;

	public PersonInfoDetailed(string firstName, string secondName, string externalId, string nickname, string department, string position, IEnumerable<string> groups, IEnumerable<string> tags) : base(firstName, secondName, externalId, nickname, department, position)
	{
		this._groups = groups;
		this._tags = tags;
	}

	public bool HasTags()
	{
		bool result;
		// A non-empty sequence yields true even if its first tag is null or empty. For an empty
		// sequence FirstOrDefault gives null, so the else path always yields false.
		if (!this.GetTags().Any<string>())
		{
			string firstTag = this.GetTags().FirstOrDefault<string>();
			result = !string.IsNullOrEmpty(firstTag);
		}
		else
		{
			result = true;
		}
		return result;
	}

	public IEnumerable<string> GetGroups()
	{
		return this._groups;
	}

	public IEnumerable<string> GetTags()
	{
		return this._tags;
	}
  }
}
