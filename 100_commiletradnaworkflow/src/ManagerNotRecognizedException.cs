/*
 * Exception type that only hands its message to System.Exception.
 */
using System;
public class ManagerNotRecognizedException:System.Exception
{
	public ManagerNotRecognizedException(System.String Message):base(Message)
	{
	}
}
