/*
 * One entry of the profile list. Picking it (IsActive set to true) makes it the service's active
 * profile; a change reported by the service updates IsActive without writing back.
 */
using ValvoLio.APIManager;

namespace ValvoLio.ViewModel
{
    public class ProfileInfo : BindableBase
    {
        private bool _isActive;

        /// <param name="id">Index of the profile's picture: 0 movie, 1 music, 2 game, 3 voice, 4 custom, 5 dynamic.</param>
        /// <param name="profile">The service's profile number (ActiveProfile).</param>
        public ProfileInfo(int id, int profile, string name, string description)
        {
            Id = id;
            Profile = profile;
            Name = name;
            Description = description;

            Subscribe();
            FentetiaGateway.Instance.APIServiceExited += Subscribe;
        }

        public int Id { get; private set; }

        public int Profile { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value) return;
                _isActive = value;
                OnPropertyChanged(() => IsActive);
                if (value)
                {
                    FentetiaGateway.Instance.DAXMgr.ActiveProfile = Profile;
                }
            }
        }

        private void Subscribe()
        {
            FentetiaGateway.Instance.DAXEvents.ActiveProfileChanged += DAXEvents_ActiveProfileChanged;
            DAXEvents_ActiveProfileChanged(FentetiaGateway.Instance.DAXMgr.ActiveProfile);
        }

        private void DAXEvents_ActiveProfileChanged(int profile)
        {
            if (_isActive != (profile == Profile))
            {
                _isActive = profile == Profile;
                OnPropertyChanged(() => IsActive);
            }
        }
    }
}
