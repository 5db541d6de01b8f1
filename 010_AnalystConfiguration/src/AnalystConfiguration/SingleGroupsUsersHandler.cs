/*
 * Returns the users of one user group. A GET needs an existing group id and no user id, and it
 * maps every user whose group matches through the user mapper. Other verbs keep the base not-found
 * responses.
 */
using System;
using System.Linq;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;

namespace AnalystConfiguration
{
    #region SingleGroupsUsersHandler
    class SingleGroupsUsersHandler : RestEndpointBase
    {
        #region Fields
        private readonly Guid _groupId;
        private readonly Guid _userId;
        private readonly UserMapper _userMapper;
        #endregion // Fields

        //--------------------------------------------------------------------------------------------------

        #region Constructors
        public SingleGroupsUsersHandler( Guid groupId, Guid userId, UserMapper userMapper )
        {
            _groupId = groupId;
            _userId = userId;
            _userMapper = userMapper;
        }
        #endregion // Constructors

        //--------------------------------------------------------------------------------------------------

        #region Methods
        public override object Get( CommonConfig commonConfig )
        {
            if ( _groupId == Guid.Empty ) {
                throw new RestNotFoundException();
            }

            var group = commonConfig.GetGroupById( _groupId );
            if ( group == null ) {
                throw new RestNotFoundException();
            }
            // A user id in the address is not served here, even when the group exists.
            if ( _userId != Guid.Empty ) {
                throw new RestNotFoundException();
            }

            // Membership is decided by comparing each user's group id with the requested one, so a
            // group with no users yields an empty list.
            return commonConfig.Users.Where( a => a.Group.Id == _groupId )
                                     .Select( _userMapper.GetUserDescription ).ToList();
        }
        #endregion // Methods
    }
    #endregion // SingleGroupsUsersHandler 
}
