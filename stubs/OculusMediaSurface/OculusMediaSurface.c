/*
 * A stand-in for the native media-surface plug-in (libOculusMediaSurface.so) that
 * MoviePlayerSample imports. There is no GPU or Android here: Init only marks the plug-in as set
 * up, OVR_Media_Surface hands back a non-null handle that stands for the Android Surface made for
 * the given texture, and SetEventBase keeps the render-event base it is given.
 */
#include <stdint.h>

typedef struct
{
    void *texId;
    int width;
    int height;
} MediaSurface;

static int initialized = 0;
static int eventBase = 0;
static MediaSurface surface;

void OVR_Media_Surface_Init(void)
{
    initialized = 1;
}

void *OVR_Media_Surface(void *surfaceTexId, int surfaceWidth, int surfaceHeight)
{
    surface.texId = surfaceTexId;
    surface.width = surfaceWidth;
    surface.height = surfaceHeight;
    return &surface;
}

void OVR_Media_Surface_SetEventBase(int base)
{
    eventBase = base;
}
