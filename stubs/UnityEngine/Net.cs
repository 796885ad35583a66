// Stand-in for the Unity engine (WWW): a real HTTP GET on a background HttpClient; a coroutine yielding it waits until done.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	/// For repeatable runs the host's next frame waits for the answer: a request made in one frame is done in the next.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static readonly List<System.Threading.Tasks.Task> pending = new List<System.Threading.Tasks.Task>();
		readonly System.Threading.Tasks.Task task;
		string body = "", failure;

		public WWW(string url)
		{
			task = System.Threading.Tasks.Task.Run(async () =>
			{
				try
				{
					using HttpResponseMessage res = await client.GetAsync(url);
					body = await res.Content.ReadAsStringAsync();
					if (!res.IsSuccessStatusCode) failure = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
				catch (Exception e) { failure = e.InnerException?.Message ?? e.Message; }
			});
			lock (pending) pending.Add(task);
		}

		internal static void AwaitPending()
		{
			System.Threading.Tasks.Task[] tasks;
			lock (pending) { tasks = pending.ToArray(); pending.Clear(); }
			System.Threading.Tasks.Task.WaitAll(tasks);
		}

		public bool isDone => task.IsCompleted;
		/// Like Unity, reading the result before it is done gives nothing.
		public string text => isDone ? body : "";
		public string error => isDone ? failure : null;
	}
}
