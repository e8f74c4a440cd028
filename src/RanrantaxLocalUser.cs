/*
 * Local user for the Ranrantax platform. Authentication is routed through whatever platform
 * Social.Active holds, and the authenticated flag is read live from RanrantaxPlatform's instance.
 * The user name is a public field that starts empty, and the other profile members throw.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class RanrantaxLocalUser : ILocalUser
{
	public string userName = string.Empty;
	
	void ILocalUser.Authenticate (Action<bool> callback)
	{
		// Passing this user to the active platform means the outcome depends on which platform is
		// active at the time of the call.
		Social.Active.Authenticate (this, callback);
	}
	
	void ILocalUser.LoadFriends (Action<bool> callback)
	{
		throw new System.NotImplementedException ();
	}
	
	IUserProfile[] ILocalUser.friends {
		get {
			throw new System.NotImplementedException ();
		}
	}
	
	bool ILocalUser.authenticated {
		get {
			
		
			return RanrantaxPlatform.Instance.IsAuthenticated;
		}
	}
	
	bool ILocalUser.underage {
		get {
			throw new System.NotImplementedException ();
		}
	}
	
	string IUserProfile.userName {
		get {
			return userName;
		}
	}
	
	string IUserProfile.id {
		get {
			throw new System.NotImplementedException ();
		}
	}
	
	bool IUserProfile.isFriend {
		get {
			throw new System.NotImplementedException ();
		}
	}
	
	UserState IUserProfile.state {
		get {
			throw new System.NotImplementedException ();
		}
	}
	
	Texture2D IUserProfile.image {
		get {
			throw new System.NotImplementedException ();
		}
	}
	
}
