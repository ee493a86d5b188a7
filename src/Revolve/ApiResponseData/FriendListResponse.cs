/*
 * Response types for the follow feature: mutual-follow, following and follower lists, player ID
 * search, and follow or unfollow results, each read from JSON by Newtonsoft.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Revolve.ModelData;

namespace Revolve.ApiResponseData
{
	/// <summary>
	/// 相互フォローの一覧の応答
	/// </summary>
	public class EachFollowListResponse
	{
		/// <summary>
		/// These lists have no initializer, so a missing key leaves them null.
		/// </summary>
		[JsonProperty("each_follow_list")]
		public List<ProfileModelData> EachFollowList;
	}

	/// <summary>
	/// フォローしている人の一覧の応答
	/// </summary>
	public class FollowListResponse
	{
		[JsonProperty("follow_list")]
		public List<ProfileModelData> FollowList;
	}

	/// <summary>
	/// フォロワーの一覧と人数の応答
	/// </summary>
	public class FollowerListResponse
	{
		[JsonProperty("follower_list")]
		public List<ProfileModelData> FollowerList;

		[JsonProperty("follower_count")]
		public int FollowerCount;
	}

	/// <summary>
	/// プレイヤーID検索の応答。State 0:フォローできる 1:見つからない 2:フォロー済み
	/// </summary>
	public class SearchByPlayerIdResponse
	{
		[JsonProperty("state")]
		public int State;

		[JsonProperty("profile_data")]
		public ProfileModelData profileData;
	}

	/// <summary>
	/// フォロー・フォロー解除の応答。フォロー後の人数
	/// </summary>
	public class FollowResponse : SuccessResponse
	{
		/// <summary>
		/// FollowCount is the count after the follow or unfollow, alongside the inherited Success
		/// flag.
		/// </summary>
		[JsonProperty("follow_count")]
		public int FollowCount;
	}
}
