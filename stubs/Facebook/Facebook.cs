// Stand-in for the Facebook social plug-in: no network; it records each post and reports success.
using System;
using System.Collections.Generic;

/// <summary>
/// The social plug-in. There is no network: each post is recorded in posts and the completion
/// handler is called at once with no error.
/// </summary>
public class Facebook {
	/// <summary>One recorded post: the message and image link it was asked with.</summary>
	public class Post {
		public string message;
		public string linkToImage;
	}

	private static Facebook _instance;

	/// <summary>The one instance, made on first use.</summary>
	public static Facebook instance {
		get {
			if (_instance == null) _instance = new Facebook();
			return _instance;
		}
	}

	/// <summary>Every post asked for, oldest first.</summary>
	public List<Post> posts = new List<Post>();

	/// <summary>
	/// Records the post and calls completionHandler(null, result): a null error means success.
	/// The result is a dictionary with the post's "id" (its number in posts, from 1).
	/// </summary>
	public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler) {
		Post post = new Post();
		post.message = message;
		post.linkToImage = linkToImage;
		posts.Add(post);

		Dictionary<string, object> result = new Dictionary<string, object>();
		result["id"] = posts.Count.ToString();
		if (completionHandler != null) completionHandler(null, result);
	}
}
