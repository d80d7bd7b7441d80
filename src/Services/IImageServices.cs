/*
 * Platform service that resizes the named image to the given width and height.
 */
using System;
namespace Norvezo.Services
{
    public interface IImageServices
    {

        String ResizeImage(String filename, float width, float height);
    }
}
