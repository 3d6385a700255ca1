/*
 * Holds one image result: a required title and image URL, and an optional thumbnail URL.
 */
namespace PixHubApp.Views
{
    public class ImageResult
    {
        public required string Title { get; set; }
        public required string ImageUrl { get; set; }
        public string ThumbnailUrl { get; set; } = "";
    }
}
