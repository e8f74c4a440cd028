/*
 * Stands in for the signed-in user of the local achievement platform. Authentication is forwarded
 * to LocalPlatform's Authenticate, which reports success at once. The user always counts as
 * authenticated, under the name "local". Friends, age, id, state, image and friendship are not
 * supported and throw NotImplementedException when read or called.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LocalLocalUser : ILocalUser
{
	#region implemented abstract members of ILocalUser
	
	void ILocalUser.Authenticate (Action<bool> callback)
	{
		((ISocialPlatform)LocalPlatform.Instance).Authenticate (this, callback);
	}
	
	void ILocalUser.LoadFriends (Action<bool> callback)
	{
		throw new NotImplementedException ();
	}
	
	IUserProfile[] ILocalUser.friends {
		get {
			
			throw new NotImplementedException ();
		}
	}
	
	bool ILocalUser.authenticated {
		get {
			return true;
		}
	}
	
	bool ILocalUser.underage {
		get {
			
			throw new NotImplementedException ();
		}
	}
	
	#endregion
	#region implemented abstract members of IUserProfile
	string IUserProfile.userName {
		get { return "local"; }
	}
	
	string IUserProfile.id {
		get {
			throw new NotImplementedException ();
		}
	}
	
	bool IUserProfile.isFriend {
		get {
			throw new NotImplementedException ();
		}
	}
	
	UserState IUserProfile.state {
		get {
			throw new NotImplementedException ();
		}
	}
	
	Texture2D IUserProfile.image {
		get {
			throw new NotImplementedException ();
		}
	}
	#endregion
}
