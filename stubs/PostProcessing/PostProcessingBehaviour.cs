// Stand-in for Unity's Post Processing Stack (v1): the behaviour and the profile switches the game toggles.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile = new PostProcessingProfile();
    }

    /// <summary>Shared like an asset: a copied camera keeps the same profile.</summary>
    public class PostProcessingProfile
    {
        public PostProcessingModel ambientOcclusion = new PostProcessingModel();
        public PostProcessingModel colorGrading = new PostProcessingModel();
        public PostProcessingModel vignette = new PostProcessingModel();
        public PostProcessingModel bloom = new PostProcessingModel();
    }

    public class PostProcessingModel
    {
        public bool enabled = true;
    }
}
