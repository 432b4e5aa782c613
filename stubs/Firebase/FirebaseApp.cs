// Stand-in for the Firebase app core (Firebase.FirebaseApp): dependencies are always available.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public sealed class FirebaseApp
    {
        static readonly FirebaseApp defaultInstance = new FirebaseApp();

        public static FirebaseApp DefaultInstance
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Completes at once with Available in this stub, unlike Firebase, which checks the device
        /// and can report dependencies unavailable.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            Console.WriteLine("[Firebase] CheckAndFixDependenciesAsync -> Available");
            return Task.FromResult(DependencyStatus.Available);
        }

        public static FirebaseApp Create()
        {
            Console.WriteLine("[Firebase] Create");
            return defaultInstance;
        }
    }
}
