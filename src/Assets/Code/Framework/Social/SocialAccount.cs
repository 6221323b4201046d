/*
 * The social networks a Person can belong to; None marks a guest.
 */
namespace Assets.Code.Framework.Social
{
	public enum SocialAccount
	{
		None,
		Facebook,
		GooglePlay,
		XBoxLive
	}
}
