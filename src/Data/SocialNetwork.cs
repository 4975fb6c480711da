using Braredex.Vikings.Server.API;

namespace Data
{
	/// <summary>
	/// A sign-in service the game account can be linked to, and whether it is.
	/// </summary>
	public class SocialNetwork
	{
		public SocialNetwork(BindingService service, string name, string imagePath)
		{
			Service = service;
			Name = name;
			ImagePath = imagePath;
		}

		public BindingService Service { get; private set; }
		public string Name { get; private set; }
		public string ImagePath { get; private set; }
		public bool IsLinked { get; set; }

		public string AvatarUrl
		{
			get { return Service == BindingService.FaceBook ? CoreBase.Game.FacebookManager.UserAvatarURL : string.Empty; }
		}
	}
}
