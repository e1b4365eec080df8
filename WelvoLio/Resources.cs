/*
 * Registry of REST resources, serialized as links; Add appends without checking for duplicates.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace WelvoLio
{
	class Resources
	{
		internal Resources()
		{
			ResourceList = new List<RestResource>();
		}

		[JsonProperty("links")]
		internal List<RestResource> ResourceList { get; set; }

		internal void Add(RestResource resouce)
		{
			ResourceList.Add(resouce);
		}
	}
}
