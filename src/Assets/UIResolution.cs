/*
 * Sets the camera's orthographic size to the design aspect divided by the screen aspect; for
 * example, 1280x720 on a 4:3 screen gives 1.778 / 1.333, about 1.33.
 */
using UnityEngine;

public class UIResolution : MonoBehaviour
{
	public	float	_fWidthPixelSize	=	1280.0f;
	public	float	_fHeightPixelSize	=	720.0f;
	

	void Awake()
	{
		Camera		zCamera		=	GetComponent< Camera >();
		
		if( zCamera != null )
		{
			float		fOrthoFactor	=	( _fWidthPixelSize / _fHeightPixelSize ) / zCamera.aspect;
			
			zCamera.orthographicSize	=	fOrthoFactor;
		}
	}

}
